/*
 * Measures how much of a target area has been painted, on an integer grid of 10 cells per world
 * unit. OnDataAppend marks target cells in m_data and counts them. Reset copies that mask into
 * m_tempData and zeroes the painted count. OnClickDraw then clears masked cells under each stroke
 * and counts them, so the calls go Init, OnDataAppend, Reset, then OnClickDraw.
 */
using UnityEngine;

public class PaintChecker
{
    private float m_fsuccessRate;

    private int[,] m_data;
    private int[,] m_tempData;

    private int m_TotalCount = 0;
    private int m_CurrentCount = 0;

    private int m_x, m_y;

    public void Init(int x, int y)
    {
        m_x = x;
        m_y = y;
        m_data = new int[x, y];
        m_tempData = new int[x, y];        
    }

    public void setSuccessRate(float fSuccess)
    {
        m_fsuccessRate = fSuccess;
    }

    public bool checkSuccess()
    {
        // The threshold is a fraction of the target: with 36 target cells and a rate of 0.8, 28
        // painted cells give 0.78 and fail, while 29 give 0.81 and pass. With no target cells the
        // float division gives NaN, and this returns false.
        return m_fsuccessRate <= (1.0f * m_CurrentCount / m_TotalCount);
    }

    public float getProgress()
    {
        return 1.0f * m_CurrentCount / m_TotalCount;
    }

    /// <summary>
    /// 圈选事件，包括移动一定距离后
    /// </summary>
    public void OnDataAppend(Vector3 mousePos, bool bNeedTranslation = true, Camera camera = null)
    {
        if (camera == null)
        {
            camera = Camera.main;
        }
        Vector3 worldPos;
        if (bNeedTranslation)
        {
            worldPos = camera.ScreenToWorldPoint(mousePos);
        }
        else
        {
            worldPos = mousePos;
        }
        // Adds one world unit before scaling, so world x -1 maps to grid column 0, as for the bites.
        worldPos.x += 1;
        // Points past the grid's right or top edge are dropped; the low edges are clamped to 0
        // below.
        if (worldPos.x * 10 > m_x || worldPos.y * 10 > m_y)
        {
            return;
        }
        // Marks a 6 by 6 block around the cell: world x 0.55 becomes 1.55, which is column 15, so
        // columns 12 to 17 are covered, clipped to the grid.
        int maxX = ((int)(worldPos.x * 10 + 3) > m_x) ? m_x : (int)(worldPos.x * 10) + 3;
        int minX = ((int)(worldPos.x * 10) - 3 > 0) ? (int)(worldPos.x * 10) - 3 : 0;
        int maxY = ((int)(worldPos.y * 10) + 3 > m_y) ? m_y : (int)(worldPos.y * 10) +3;
        int minY = ((int)(worldPos.y * 10) - 3 > 0) ? (int)(worldPos.y * 10) - 3 : 0;        
        for (int j = minY; j < maxY; j++)
        {
            for (int i = minX; i < maxX; i++)
            {
                if (m_data[i, j] == 0)
                {
                    m_data[i, j] = 1;
                    m_TotalCount++;
                }
            }
        }
    }

    /// <summary>
    /// 点击事件
    /// </summary>
    public void OnClickDraw(Vector3 mousePos, Camera camera = null)
    {
        if(camera == null)
        {
            camera = Camera.main;
        }
        Vector3 worldPos = camera.ScreenToWorldPoint(mousePos);
        worldPos.x += 1;
        if (worldPos.x * 10 > m_x || worldPos.y * 10 > m_y)
        {
            return;
        }
        // The paint brush spans 9 cells, from -4 to +4 around the point, which is wider than the
        // 6-cell target block. Only cells still set in the copied mask count, so painting over a
        // cell again adds nothing.
        int maxX = ((int)(worldPos.x * 10 + 5) > m_x) ? m_x : (int)(worldPos.x * 10) +5;
        int minX = ((int)(worldPos.x * 10) - 4 > 0) ? (int)(worldPos.x * 10) - 4 : 0;
        int maxY = ((int)(worldPos.y * 10) + 5 > m_y) ? m_y : (int)(worldPos.y * 10) + 5;
        int minY = ((int)(worldPos.y * 10) - 4 > 0) ? (int)(worldPos.y * 10) - 4 : 0;
        for (int j = minY; j < maxY; j++)
        {
            for (int i = minX; i < maxX; i++)
            {
                if (m_tempData[i, j] == 1)
                {
                    m_tempData[i, j] = 0;
                    m_CurrentCount++;
                }
            }
        }
    }

    public void Reset()
    {
        for(int i = 0;i < m_x;i++)
        {
            for(int j = 0;j < m_y;j++)
            {
                m_tempData[i, j] = m_data[i, j];
            }
        }
        m_CurrentCount = 0;
    }
}

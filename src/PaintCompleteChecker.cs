using UnityEngine;

/// <summary>
/// Measures how much of its rectangle has been painted over. The rectangle is split into gridSize x
/// gridSize cells, and each ClickDraw marks the cells whose centres lie within brushRadius world units
/// of the point. Progress is the share of cells marked.
/// </summary>
public class PaintCompleteChecker : MonoBehaviour
{
    public int gridSize = 20;
    public float brushRadius = 0.5f;

    private bool[,] _painted;
    private int _count;

    public float Progress
    {
        get { return _painted == null ? 0f : (float)_count / (gridSize * gridSize); }
    }

    public void Reset()
    {
        _painted = new bool[gridSize, gridSize];
        _count = 0;
    }

    public void ClickDraw(Vector3 screenPos, Camera camera)
    {
        if (camera == null)
            camera = Camera.main;
        if (_painted == null)
            Reset();
        Vector2 point = camera.ScreenToWorldPoint(screenPos);
        RectTransform rt = GetComponent<RectTransform>();
        Rect rect = rt.rect;
        for (int i = 0; i < gridSize; i++)
        {
            for (int j = 0; j < gridSize; j++)
            {
                if (_painted[i, j])
                    continue;
                Vector2 cell = rt.TransformPoint(new Vector3(rect.x + (i + 0.5f) * rect.width / gridSize, rect.y + (j + 0.5f) * rect.height / gridSize, 0));
                if ((cell - point).magnitude <= brushRadius)
                {
                    _painted[i, j] = true;
                    _count++;
                }
            }
        }
    }
}

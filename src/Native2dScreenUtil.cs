using UnityEngine;

/// <summary>
/// The size of the main camera's view in world units, which callers divide by a canvas scale to get
/// canvas or capture sizes.
/// </summary>
public static class Native2dScreenUtil
{
    public static float GetScreenHeight()
    {
        return 2f * Camera.main.orthographicSize;
    }

    public static float GetScreenWidth()
    {
        return GetScreenHeight() * Screen.width / Screen.height;
    }
}

using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads a picture file into a sprite and shows it on an Image, or on a GameObject's Image or
/// SpriteRenderer, then calls back. Run as a coroutine: the picture lands a frame later. A file that
/// is not there gives a blank sprite named after its path, and the callback still runs.
/// </summary>
public static class SpriteLoader
{
    public enum ResourceType
    {
        StreamingAssets,
    }

    public static IEnumerator LoadTexture(ResourceType type, string path, Image image, Action callback = null)
    {
        yield return null;
        image.sprite = Load(type, path);
        if (callback != null)
            callback();
    }

    public static IEnumerator LoadTexture(ResourceType type, string path, GameObject target, Action callback = null)
    {
        yield return null;
        Sprite sprite = Load(type, path);
        Image image = target.GetComponent<Image>();
        if (image != null)
            image.sprite = sprite;
        else
            target.GetComponent<SpriteRenderer>().sprite = sprite;
        if (callback != null)
            callback();
    }

    private static Sprite Load(ResourceType type, string path)
    {
        string file = Path.Combine(Application.streamingAssetsPath, path);
        Texture2D texture = new Texture2D(4, 4);
        if (!File.Exists(file) || !texture.LoadImage(File.ReadAllBytes(file)))
            texture = new Texture2D(4, 4);
        texture.name = path;
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}

// Stand-in for the Unity engine (UnityEngine): camera, renderers, textures, animation, particles and
// audio, plain, so the game's code runs without Unity. Nothing is drawn: renders and reads give blank
// textures of the asked size, animations and particles play for a short fixed time, and every sound
// that starts is reported to the host.
using System;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    /// <summary>An orthographic camera: ScreenToWorldPoint and WorldToScreenPoint map Screen pixels to
    /// world units. The host makes the main camera, which outlives scene loads.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public RenderTexture targetTexture;

        public static Camera main => Host.Objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        float UnitsPerPixel => 2 * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = transform.position;
            return new Vector3(Screen.width / 2f + (w.x - c.x) / UnitsPerPixel, Screen.height / 2f + (w.y - c.y) / UnitsPerPixel, w.z - c.z);
        }

        /// <summary>Nothing is drawn.</summary>
        public void Render() { }
    }

    public class Renderer : Behaviour
    {
        public Material material;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Canvas : Behaviour { }

    public class Material : Object { }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat { RGB24, RGBA32 }

    /// <summary>A texture whose pixels are kept in memory, transparent until set.</summary>
    public class Texture2D : Texture
    {
        Color[] _pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
        }

        public Color GetPixel(int x, int y) => _pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) _pixels[y * width + x] = c; }
        public Color[] GetPixels() => (Color[])_pixels.Clone();
        public void Apply() { }

        /// <summary>Reads the active render target, which is always blank: opaque white.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.white);
        }

        /// <summary>Takes the size from a PNG's header; the picture itself stays blank.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            int Read(int at) => data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3];
            width = Read(16);
            height = Read(20);
            _pixels = new Color[width * height];
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture.name };
    }

    /// <summary>Plays for a fixed second, then stops.</summary>
    public class Animation : Behaviour
    {
        public const float Length = 1f;
        float _endsAt = -1;
        public string playing { get; private set; }
        public bool isPlaying => Time.time < _endsAt;
        public bool Play() => Play("default");
        public bool Play(string clip)
        {
            playing = clip;
            _endsAt = Time.time + Length;
            return true;
        }
    }

    /// <summary>Plays for a fixed second, then stops; a looping system plays until stopped. time is the
    /// playback time since Play.</summary>
    public class ParticleSystem : Component
    {
        public const float Duration = 1f;
        public bool loop;
        public int maxParticles = 1000;
        float _startedAt;
        bool _playing;

        public bool isPlaying => _playing && (loop || Time.time - _startedAt < Duration);
        public float time
        {
            get => _playing ? (loop ? Time.time - _startedAt : Mathf.Min(Time.time - _startedAt, Duration)) : 0;
            set => _startedAt = Time.time - value;
        }
        public void Play()
        {
            if (isPlaying) return;
            _playing = true;
            _startedAt = Time.time;
        }
        public void Stop() => _playing = false;
    }

    /// <summary>A blank clip a fixed second long.</summary>
    public class AudioClip : Object
    {
        public float length => 1f;
    }

    /// <summary>Reports each sound it starts to the host; plays for its clip's length unless looping.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        float _endsAt = -1;

        public bool isPlaying => loop ? _endsAt >= 0 : Time.time < _endsAt;

        public void Play()
        {
            if (clip == null) return;
            _endsAt = Time.time + clip.length;
            Host.Report((loop ? "music " : "sound ") + clip.name);
        }

        public void Stop() => _endsAt = -1;

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            if (oneShot != null) Host.Report("sound " + oneShot.name);
        }
    }
}

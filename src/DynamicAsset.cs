using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Shows a picture from the streaming assets on this object's Image or SpriteRenderer. Setting url
/// loads it, at once if the object is active, else once it is; onInited runs when it is shown.
/// With autoLoad, a url set in the scene loads when the object first shows.
/// </summary>
public class DynamicAsset : MonoBehaviour
{
    public bool autoLoad = true;
    public UnityEvent onInited = new UnityEvent();
    [SerializeField]
    private string _url;
    private bool _pending;

    public string url
    {
        get { return _url; }
        set
        {
            _url = value;
            _pending = true;
            if (gameObject.activeInHierarchy)
                Load();
        }
    }

    void Awake()
    {
        if (autoLoad && !string.IsNullOrEmpty(_url))
            _pending = true;
    }

    void OnEnable()
    {
        if (_pending)
            Load();
    }

    private void Load()
    {
        _pending = false;
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, _url, gameObject, () =>
        {
            if (onInited != null)
                onInited.Invoke();
        }));
    }
}

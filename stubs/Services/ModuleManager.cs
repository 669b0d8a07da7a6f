// Stand-in for the module entry of the ads and analytics services (ModuleManager). Plain: it only
// remembers the module the game entered and whether that module may show ads.
public class ModuleManager
{
    static ModuleManager _instance;
    public static ModuleManager Instance => _instance ?? (_instance = new ModuleManager());

    public string CurrentModule { get; private set; }
    public bool ShowsAds { get; private set; }

    public void EnterModule(string name, bool showAds = true)
    {
        CurrentModule = name;
        ShowsAds = showAds;
    }
}

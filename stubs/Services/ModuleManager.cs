// Stand-in for the module entry of the ads and analytics services (ModuleManager). Plain: entering a
// module, with or without ads, does nothing here.
public class ModuleManager
{
    static ModuleManager _instance;
    public static ModuleManager Instance => _instance ?? (_instance = new ModuleManager());

    public void EnterModule(string name, bool showAds = true) { }
}

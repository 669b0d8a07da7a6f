using UnityEngine;

/// <summary>
/// What the player has unlocked, kept in PlayerPrefs; nothing is unlocked at first. The full version
/// unlocks everything, all content every item and all level every scene and tool. The product ids are the
/// ones the purchase service sells.
/// </summary>
public class UnlockManager
{
    public static readonly string full_version = "full_version";
    public static readonly string all_content = "all_content";
    public static readonly string all_level = "all_level";
    public static readonly string no_ads = "no_ads";

    private const string ItemKey = "unlock_item_";
    private const string SceneKey = "unlock_scene_";

    static UnlockManager _instance;
    public static UnlockManager instance
    {
        get
        {
            if (_instance == null)
                _instance = new UnlockManager();
            return _instance;
        }
    }

    public bool GetUnlockFullVersion() { return IsSaved(full_version); }
    public void SaveUnlockFullVersion() { Save(full_version); }
    public bool GetUnlockAllContent() { return IsSaved(all_content); }
    public void SaveUnlockAllContent() { Save(all_content); }
    public bool GetUnlockAllLevel() { return IsSaved(all_level); }
    public void SaveUnlockAllLevel() { Save(all_level); }

    public bool GetUnlockItem(string id)
    {
        return GetUnlockFullVersion() || GetUnlockAllContent() || IsSaved(ItemKey + id);
    }

    /// <summary>
    /// Tools are items too, so an item unlocked once is free for both checks. A tool's mini store
    /// sells all levels (its food button), so that purchase frees every tool as well.
    /// </summary>
    public bool GetToolUnlockItem(string id)
    {
        return GetUnlockItem(id) || GetUnlockAllLevel();
    }

    public void SetUnlockItem(string id) { Save(ItemKey + id); }

    public bool GetMapSceneUnlockStatus(string id)
    {
        return GetUnlockFullVersion() || GetUnlockAllLevel() || IsSaved(SceneKey + id);
    }

    public void SaveMapSceneUnlocked(string id) { Save(SceneKey + id); }

    private static bool IsSaved(string key)
    {
        return PlayerPrefs.GetInt(key) == 1;
    }

    private static void Save(string key)
    {
        PlayerPrefs.SetInt(key, 1);
        PlayerPrefs.Save();
    }
}

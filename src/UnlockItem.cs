using UnityEngine;

/// <summary>
/// Marks a choice as lockable: the choice is free once UnlockManager reports its id unlocked.
/// </summary>
public class UnlockItem : MonoBehaviour
{
    public string id;
}

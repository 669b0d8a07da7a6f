using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The loading screen. The caller shows it, then names the scene to load behind it.
/// </summary>
public class loading : MonoBehaviour
{
    public void GoToScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}

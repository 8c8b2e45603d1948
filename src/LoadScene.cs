/*
 * Loads the scene at build index SceneToLoad when LoadingScene is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour
{
    public int SceneToLoad;

    public void LoadingScene()
    {
        SceneManager.LoadScene(SceneToLoad);
    }
}

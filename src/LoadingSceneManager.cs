/*
 * Scene loader that lasts across scene changes: the first instance survives through
 * DontDestroyOnLoad, and copies created when a scene containing one loads again destroy themselves
 * before reaching that call.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingSceneManager : MonoBehaviour
{
    public const string MENU_SCENE_NAME = "Tutorial";
    
    static LoadingSceneManager instance;
    public static LoadingSceneManager Instance
    {
        get { return instance; }
        set { instance = value; }
    }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }
    public void LoadScene(string sceneName)
    {
        // Loads in single mode, replacing the open scenes.
        SceneManager.LoadScene(sceneName);
    }
}

/*
 * Wraps Unity's SceneManager and records the current scene's name, plus a target scene for a
 * two-step load. LoadAsyncAddScene switches to an intermediate scene and stores the target.
 * LoadSceneAsync then loads that target asynchronously and makes it current. Additive loads and
 * unloads leave CurrentScene unchanged.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class SceneMgr
{
    static string currentScene = string.Empty;
    static string asyncScene = string.Empty;

    public static string CurrentScene
    {
        get
        {
            return currentScene;
        }
    }

    public static void LoadScene(string name)
    {
        currentScene = name;
        SceneManager.LoadScene(name);		
    }

    public static void LoadAdditiveScene(string name)
    {
        SceneManager.LoadScene(name, LoadSceneMode.Additive);
    }

    public static void LoadAsyncAddScene(string _curScene, string _asyncScene)
    {
        currentScene = _curScene;
        asyncScene = _asyncScene;

        SceneManager.LoadScene(_curScene);
    }

    public static string GetAsyncScene()
    {
        return asyncScene;
    }

    public static AsyncOperation LoadSceneAsync()
    {
        currentScene = asyncScene;
        return SceneManager.LoadSceneAsync(asyncScene);
    }

    public static void UnloadScene(string name)
    {
        SceneManager.UnloadSceneAsync(name);
    }

}

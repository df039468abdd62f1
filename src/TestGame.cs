/*
 * Acts as a test scene driver. It sets up the pools and loads one particle prefab by name from a
 * fixed path, then registers it. F6 spawns it at the origin, F5 loads scene index 2, and OnDestroy
 * unloads the same path.
 */
using UnityEngine;

using SA2;
using UnityEngine.SceneManagement;

public class TestGame : MonoBehaviour
{
    GameObject prefab;

    public string particleName = "Impact_Ground";

    private void Awake()
    {
        SA2.Pools.Initialize();

        // This path must match the one built in OnDestroy so that the same resource gets unloaded.
        string path = Util.AppendString("Particle/DualBlade/None/", particleName);
        prefab = ResourcesMgr.LoadGameObject(path);

        if (prefab != null)
            SA2.Pools.AddToPool(prefab);
    }

    void Update()
    {
        if( Input.GetKeyUp(KeyCode.F5) == true )
        {
            SceneManager.LoadScene(2);
            return;
        }

        if (Input.GetKeyUp(KeyCode.F6) == true)
        {
            SA2.Pools.Acquire(prefab, Vector3.zero, Quaternion.identity);
        }
    }

    private void OnDestroy()
    {
        string path = Util.AppendString("Particle/DualBlade/None/", particleName);
        ResourcesMgr.UnloadObject(path);
    }

}

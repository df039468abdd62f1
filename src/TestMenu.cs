/*
 * Acts as a menu test driver, where releasing F5 or calling OpenQuest loads scene index 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class TestMenu : MonoBehaviour
{
    void Awake()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if( Input.GetKeyUp(KeyCode.F5) == true)
        {
            OpenQuest();
            return;
        }
    }

    public void OpenQuest()
    {
        SceneManager.LoadScene(1);
    }

}

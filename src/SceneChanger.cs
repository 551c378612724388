/*
 * Loads the scene with the given name, for example from a UI button.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneChanger : MonoBehaviour
{
    public void ChangeScene(string name) {
        SceneManager.LoadScene(name);
    }
}

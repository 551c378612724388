/*
 * When EndTutorial is called, object a is turned on and b is turned off.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public GameObject a;
    public GameObject b;

    public void EndTutorial() {
        a.SetActive(true);
        b.SetActive(false);
    }
}

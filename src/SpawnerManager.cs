/*
 * Each frame, keeps the number of "Enemy"-tagged objects at least 3 plus one per full minute of
 * the UI timer. It spawns each missing enemy at a random point on a randomly chosen object named
 * "Spawner" plus an index.
 */
using UnityEngine;

public class SpawnerManager : MonoBehaviour
{
    public GameObject ent;
    public int amount;
    public int spawn;
    private GameObject spawner;
    private Vector3 rand;

    // Update is called once per frame
    void Update()
    {
        // Example: timer 150 gives 3 + 2 = 5.
        amount = 3 + (int)(GameObject.Find("UI").GetComponent<UIController>().time / 60);
        if (GameObject.FindGameObjectsWithTag("Enemy").Length < amount) {
            int required = amount - GameObject.FindGameObjectsWithTag("Enemy").Length;
            for (int i = 0; i < required; i++)
            {
                Spawn();
            } 
        }
    }

    void Spawn() {
        // This array includes the manager's own transform.
        Transform[] children = gameObject.GetComponentsInChildren<Transform>();
        // The upper bound is exclusive, so with the manager plus N child transforms the index runs
        // from 0 to N-1.
        spawn = Random.Range(0, children.Length - 1);
        spawner = GameObject.Find("Spawner" + spawn);
        rand = new Vector3(Random.Range(-spawner.transform.lossyScale.x / 2, spawner.transform.lossyScale.x / 2), 0.5f, Random.Range(-spawner.transform.lossyScale.z / 2, spawner.transform.lossyScale.z / 2));
        Instantiate(ent, spawner.transform.position + rand, Quaternion.identity);
    }
}

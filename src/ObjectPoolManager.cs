/*
 * Holds one queue of pre-created, inactive objects per tag, built in Start from the
 * inspector-configured pools and reached through a static instance. SpawnFromPool takes the object
 * at the front of a queue, activates and places it, notifies it through IPooledObject, and puts it
 * back at the end, so each queue cycles through its objects in order whether or not they are still
 * active. Recycle parks an object far above the scene and deactivates it without touching the
 * queues. OnDestroy destroys every object still held in the queues.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPoolManager : MonoBehaviour {

    public const string strTagPsRainbowBeam = "ps-rainbow-beam";
    public const string strTagPsRainbowHit = "ps-rainbow-hit";
    public const string strTagPsRainbowGlow = "ps-rainbow-glow";

    public static ObjectPoolManager instance;

    [System.Serializable]
    public class Pool {
        public string tag;
        public GameObject prefab;
        public int size;
    }

    public List<Pool> pools;
    public Dictionary<string, Queue<GameObject>> poolDictionary;
    /// <summary>
    /// Parking spot used by Recycle, 1000 units up on y.
    /// </summary>
    private Vector3 recyclePos = new Vector3(0, 1000);

    void Awake() {
        instance = this;
    }

    void Start() {
        poolDictionary = new Dictionary<string, Queue<GameObject>>();

        foreach (Pool pool in pools) {
            Queue<GameObject> objectPool = new Queue<GameObject>();

            for (int i = 0; i < pool.size; i++) {
                GameObject obj = Instantiate(pool.prefab);
                obj.transform.SetParent(transform);
                obj.SetActive(false);
                objectPool.Enqueue(obj);
            }

            // Dictionary.Add throws if two configured pools share the same tag.
            poolDictionary.Add(pool.tag, objectPool);
        }
    }

    public GameObject SpawnFromPool(string tag, Vector3 position) {
        if (!poolDictionary.ContainsKey(tag)) {
            Debug.LogWarning("Pool with tag " + tag + " doesn't exist.");
            return null;
        }

        // Dequeue throws on an empty queue, which is what a pool configured with size 0 holds.
        GameObject objectToSpawn = poolDictionary[tag].Dequeue();

        objectToSpawn.SetActive(true);
        objectToSpawn.transform.position = position;

        IPooledObject pooledObj = objectToSpawn.GetComponent<IPooledObject>();

        if (pooledObj != null) {
            pooledObj.OnObjectSpawn();
        }

        // Re-enqueueing makes the queue a ring: with size 3 holding A, B, C, successive spawns
        // return A, B, C, then A again.
        poolDictionary[tag].Enqueue(objectToSpawn);

        return objectToSpawn;
    }

    public void Recycle(GameObject g) {
        g.transform.SetParent(transform);
        g.transform.position = recyclePos;
        g.SetActive(false);

    }

    /// <summary>
    /// Clears the static instance first so callers stop reaching a destroyed manager.
    /// </summary>
    void OnDestroy() {
        instance = null;

        foreach (KeyValuePair<string, Queue<GameObject>> item in poolDictionary) {
            Queue<GameObject> queue = item.Value;

            while (queue.Count > 0)
                GameObject.Destroy(queue.Dequeue());
        }

        poolDictionary.Clear();
    }
}

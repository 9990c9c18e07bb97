/*
 * Keeps a growable pool of inactive copies of a serialized prefab, parented under this object and
 * reachable through the static instance set in Awake. Start creates poolAmount copies.
 * GetPooledObject returns the first inactive copy, and the caller activates it.
 */
using UnityEngine;

public sealed class RewardCoins : MonoBehaviour {

    public static RewardCoins instance;

    [SerializeField]
    private GameObject pooledObject;
    public int poolAmount = 2;
    public bool willGrow = true;
    private System.Collections.Generic.List<GameObject> pool;

    void Awake() {
        instance = this;
    }

    void Start() {
        pool = new System.Collections.Generic.List<GameObject>();

        for (int index = 0; index < poolAmount; index++) {
            GameObject temp = Instantiate(pooledObject, transform);
            temp.SetActive(false);
            pool.Add(temp);
        }
    }

    public GameObject GetPooledObject() {
        for (int index = 0; index < pool.Count; index++) {
            if (!pool[index].activeInHierarchy) {
                return pool[index];
            }
        }

        // If every copy is active, a new inactive one is added and returned when growth is
        // allowed; otherwise null is returned.
        if (willGrow) {
            GameObject temp = Instantiate(pooledObject, transform);
            pool.Add(temp);
            temp.SetActive(false);
            return temp;
        }

        return null;
    }
}

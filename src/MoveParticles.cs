/*
 * Keeps a growable pool of inactive copies of one prefab, parented under this object, and
 * reachable through the static instance set in Awake. Start fills the pool, so requests before
 * Start has run would find no list. GetPooledObject hands back an inactive copy, and the caller
 * activates it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveParticles : MonoBehaviour {

    public static MoveParticles instance;

    public GameObject pooledObject;
    public int poolAmount = 2;
    public bool willGrow = true;

    private List<GameObject> pooledObjects;

    void Awake() {
        instance = this;
    }

    void Start() {
        pooledObjects = new List<GameObject>();

        for(int index = 0; index < poolAmount; index++) {
            GameObject temp = Instantiate(pooledObject, transform);
            temp.SetActive(false);
            pooledObjects.Add(temp);   
        }
    }

    public GameObject GetPooledObject() {
        for(int index = 0; index < pooledObjects.Count; index++) {
            if(!pooledObjects[index].activeInHierarchy) {
                return pooledObjects[index];
            }
        }

        // When every copy is active, a new inactive copy is created, added and returned if growth
        // is allowed; otherwise the caller receives null.
        if(willGrow) {
            GameObject temp = Instantiate(pooledObject, transform);
            pooledObjects.Add(temp);
            temp.SetActive(false);
            return temp;
        }

        return null;
    }
}

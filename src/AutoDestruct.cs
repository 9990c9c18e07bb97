/*
 * Removes its GameObject as soon as Start runs.
 */
using UnityEngine;

public class AutoDestruct : MonoBehaviour
{
    void Start()
    {
        Object.Destroy(this.gameObject);
    }

    void Update()
    {
        
    }
}

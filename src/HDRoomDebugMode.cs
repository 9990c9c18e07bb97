/*
 * Debug button handler that logs the count of loaded GameObjects and the profiler's allocated and
 * unused reserved memory in megabytes, then flips the debug panel's visibility.
 */
using UnityEngine;
using UnityEngine.Profiling;

public class HDRoomDebugMode : MonoBehaviour
{
    [SerializeField]
    private GameObject debugPanel;

    private bool showDebug = false;

    public void OnShowDebugClick()
    {
        GameObject[] allObjs = Resources.FindObjectsOfTypeAll<GameObject>();
        
        Debug.Log("-----------------------------");
        Debug.Log("--> obj count: " + allObjs.Length);
        Debug.Log("--> AllocatedMemoryLong: " + ConvertBytesToMegabytes(Profiler.GetTotalAllocatedMemoryLong()));
        Debug.Log("--> TotalUnusedReservedMemory: " + ConvertBytesToMegabytes(Profiler.GetTotalUnusedReservedMemoryLong()));

        showDebug = !showDebug;
        debugPanel.SetActive(showDebug); 
    }

    private static double ConvertBytesToMegabytes(long bytes)
    {
        // Divides by 1024 twice, so 3,145,728 bytes gives 3.0.
        return (bytes / 1024f) / 1024f;
    }
}

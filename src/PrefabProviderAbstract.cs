/*
 * Base for prefab providers: a subclass can load a prefab by name from Resources under the prefab
 * folder, and fetch hands out defaultPrefab, which stays null unless a subclass assigns it.
 */
using System.IO;
using UnityEngine;

public abstract class PrefabProviderAbstract
{
    protected GameObject defaultPrefab = null;

    public PrefabProviderAbstract()
    {
    }

    protected virtual string GetPrefabPath(string name)
    {
        // e.g. "bomb" becomes prefab/bomb where the path separator is '/'; subclasses may override
        // the folder.
        return Path.Combine("prefab", name);
    }

    protected GameObject LoadPrefab(string name)
    {
        return Resources.Load<GameObject>(GetPrefabPath(name));
    }

    public void fetch(out GameObject prefab)
    {
        prefab = defaultPrefab;
    }
}

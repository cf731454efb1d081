// Stand-in for the ObjectPool helper (reuses GameObjects instead of instantiating them): Spawn
// takes a despawned copy of the prefab back, or instantiates a new one named uniquely; Despawn
// deactivates the object for later reuse.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool
{
    static readonly Dictionary<GameObject, List<GameObject>> despawned = new Dictionary<GameObject, List<GameObject>>();
    static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
    static int made;

    public static GameObject Spawn(GameObject prefab, Vector3 position)
    {
        List<GameObject> free;
        if (!despawned.TryGetValue(prefab, out free))
        {
            free = new List<GameObject>();
            despawned[prefab] = free;
        }
        // Copies destroyed with a parent since they were despawned are gone for good.
        free.RemoveAll(o => o == null);
        GameObject spawned;
        if (free.Count > 0)
        {
            spawned = free[free.Count - 1];
            free.RemoveAt(free.Count - 1);
        }
        else
        {
            made++;
            spawned = Object.Instantiate(prefab);
            spawned.name = prefab.name + " " + made;
            prefabOf[spawned] = prefab;
        }
        spawned.transform.position = position;
        spawned.SetActive(true);
        return spawned;
    }

    public static void Despawn(GameObject obj)
    {
        obj.SetActive(false);
        GameObject prefab;
        if (prefabOf.TryGetValue(obj, out prefab) && !despawned[prefab].Contains(obj))
        {
            despawned[prefab].Add(obj);
        }
    }
}

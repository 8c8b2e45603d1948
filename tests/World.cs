using UnityEngine;
using Xunit;

// The engine stand-in has one world per process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty world and builds what it needs as a scene would.</summary>
public abstract class World
{
    protected World()
    {
        Engine.Reset();
    }

    protected static GameObject Make(string name, Vector3 position = default(Vector3))
    {
        var made = new GameObject(name);
        made.transform.position = position;
        return made;
    }

    /// <summary>An object kept out of play under an inactive holder, as a prefab is.</summary>
    protected static GameObject Prefab(string tag)
    {
        var prefab = Make(tag);
        prefab.tag = tag;
        prefab.transform.parent = Make("Prefabs").transform;
        prefab.transform.parent.gameObject.SetActive(false);
        return prefab;
    }

    protected static void Frames(int count, params string[] keys)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame(keys);
        }
    }
}

// Stand-in for the object-pool demo's DemoGameManager, its pools and ObjType: released elements are deactivated and kept for reuse.
using System.Collections.Generic;
using UnityEngine;

public enum ObjType
{
    Sphere = 0,
    Cube,
    Capsule
}

public class ObjectPool<T> where T : Object
{
    readonly List<T> available = new List<T>();

    /// <summary>Takes the element back; with deactivate its object is switched off until it is handed out again.</summary>
    public void ReleaseElement(T element, bool deactivate)
    {
        if (!available.Contains(element)) available.Add(element);
        if (deactivate)
        {
            GameObject go = element as GameObject;
            if (go == null && element is Component) go = ((Component)(Object)element).gameObject;
            if (go != null) go.SetActive(false);
        }
    }
}

public class DemoGameManager : MonoBehaviour
{
    public static DemoGameManager instance;

    public ObjectPool<GameObject> cubes = new ObjectPool<GameObject>();
    public ObjectPool<GameObject> spheres = new ObjectPool<GameObject>();
    public ObjectPool<Rigidbody> capsules = new ObjectPool<Rigidbody>();

    void Awake()
    {
        instance = this;
    }
}

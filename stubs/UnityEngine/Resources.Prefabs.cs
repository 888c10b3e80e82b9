// Stand-in for UnityEngine.Resources' prefabs: a Component type (or GameObject) at a path is a template GameObject in no scene,
// named after the path's last part, holding the requested type with its fields' defaults and what the host built into it for the
// path (EngineHost.RegisterPrefab); Instantiate clones it. A path the host did not register holds nothing: the load gives null.
// Unloading assets does nothing here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static readonly Dictionary<string, Action<GameObject>> registeredPrefabs = new Dictionary<string, Action<GameObject>>();

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(GameObject)) return Prefab(path, null);
            if (typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                GameObject prefab = Prefab(path, systemTypeInstance);
                return prefab == null ? null : prefab.GetComponent(systemTypeInstance);
            }
            Object asset = LoadTextAsset(path);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        static GameObject Prefab(string path, Type requested)
        {
            GameObject template;
            if (!prefabs.TryGetValue(path, out template))
            {
                Action<GameObject> build;
                if (!registeredPrefabs.TryGetValue(path, out build)) return null;
                template = new GameObject(path.Substring(path.LastIndexOf('/') + 1), false);
                if (build != null) build(template);
                prefabs[path] = template;
            }
            if (requested != null && template.GetComponent(requested) == null) template.AddComponent(requested);
            return template;
        }

        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets() { return null; }

        internal static void ResetPrefabs()
        {
            prefabs.Clear();
            registeredPrefabs.Clear();
        }
    }

    public static partial class EngineHost
    {
        /// <summary>A prefab at a Resources path, with what it holds beyond the type a load asks for (null: nothing), built once into
        /// its template.</summary>
        public static void RegisterPrefab(string path, Action<GameObject> build)
        {
            Resources.registeredPrefabs[path] = build;
        }
    }
}

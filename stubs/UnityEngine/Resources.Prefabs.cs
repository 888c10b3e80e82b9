// Stand-in for UnityEngine.Resources' prefabs: a Component type (or GameObject) at a path is an inactive-in-no-scene template GameObject
// named after the path's last part, holding the root component types the host registered for the path (EngineHost.RegisterPrefab)
// and the requested type, with their fields' defaults; Instantiate clones it. Unloading assets does nothing here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static readonly Dictionary<string, Type[]> registeredPrefabs = new Dictionary<string, Type[]>();

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(GameObject)) return Prefab(path, null);
            if (typeof(Component).IsAssignableFrom(systemTypeInstance)) return Prefab(path, systemTypeInstance).GetComponent(systemTypeInstance);
            Object asset = LoadTextAsset(path);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        static GameObject Prefab(string path, Type requested)
        {
            GameObject template;
            if (!prefabs.TryGetValue(path, out template))
            {
                template = new GameObject(path.Substring(path.LastIndexOf('/') + 1), false);
                Type[] types;
                if (registeredPrefabs.TryGetValue(path, out types))
                    foreach (Type t in types) template.AddComponent(t);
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
        /// <summary>The root component types of the prefab at a Resources path, for loads that expect more than the type they ask for.</summary>
        public static void RegisterPrefab(string path, params Type[] rootComponents)
        {
            Resources.registeredPrefabs[path] = rootComponents;
        }
    }
}

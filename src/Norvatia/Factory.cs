/*
 * Creates a named GameObject, places and parents it, adds a component of type T and returns that
 * component.
 */
using UnityEngine;

namespace Norvatia
{
  public class Factory
  {
    public static T CreateGameobjectWithComponent<T>(string name) where T : Component
    {
      return CreateGameobjectWithComponent<T>(name, Vector3.zero, Quaternion.identity, null);
    }

    public static T CreateGameobjectWithComponent<T>(string name, Vector3 pos, Quaternion rot, Transform parent) where T : Component
    {
      GameObject go = new GameObject(name);
      go.transform.position = pos;
      go.transform.rotation = rot;
      // Assigning transform.parent keeps the world pose, so pos and rot act as world-space values
      // even when a parent is given.
      go.transform.parent = parent;
      
      return go.AddComponent<T>();
    }
  }
}

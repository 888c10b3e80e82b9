/*
 * Each time the component is enabled, waits time seconds and then switches the target Behaviour on
 * or off as type chooses. Disabling the component first drops the pending change.
 */
using UnityEngine;

namespace Norvatia
{
  public class EnableAfterTime : MonoBehaviour
  {
    public Behaviour behaviour = null;
    public EnableType type = EnableType.Enable;
    public float time = 1f;
    
    public enum EnableType{ None, Enable, Disable }

    // Use this for initialization
    void OnEnable()
    {
      Invoke("Enable", time);
    }

    void OnDisable()
    {
      // Because the pending call is cancelled here, re-enabling the component restarts the full
      // delay.
      CancelInvoke("Enable");
    }

    void Enable()
    {
      if(type == EnableType.None){ return; }

      bool goal = false;

      if(type == EnableAfterTime.EnableType.Enable){ goal = true; } else { goal = false; }
      
      if(behaviour != null)
      {
        behaviour.enabled = goal;
      }
    }
  }
}

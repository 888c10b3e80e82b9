/*
 * Wraps one PopupData in a ScriptableObject so it can be stored as an asset.
 */
using UnityEngine;

namespace SYNEVO
{
    public class PopupDataTemplate : ScriptableObject
    {
        public PopupData _data;
    }
}

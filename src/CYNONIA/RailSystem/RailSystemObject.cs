/*
 * Empty MonoBehaviour base class from which RailOperator derives.
 */
using UnityEngine;

namespace CYNONIA.RailSystem
{
    public class RailSystemObject : MonoBehaviour
    {
        
    }
}

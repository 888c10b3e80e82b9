/*
 * Adds no members; it is a Paths.Node under another class name.
 */
using UnityEngine;

public class GPathNode : Paths.Node
{
    
}

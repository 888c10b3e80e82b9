/*
 * Component holding a URL string; its OnGUI draws nothing.
 */
using UnityEngine;

public class HTTPGetHeader : MonoBehaviour
{
    public string _url = "http://";
    void OnGUI()
    {

    }
}

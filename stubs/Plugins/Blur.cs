// Stand-in for Standard Assets' Blur image effect on a camera: its switches are kept (nothing is drawn).
using UnityEngine;

public class Blur : MonoBehaviour
{
    public bool bypass;
}

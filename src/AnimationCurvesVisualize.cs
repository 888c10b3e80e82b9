/*
 * Stores the required Animation component's default clip at Start; its Update has an empty body.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class AnimationCurvesVisualize : MonoBehaviour
{
    private AnimationClip m_visualizedClip;

    void Start()
    {
        m_visualizedClip = this.animation.clip;
    }

    void Update()
    {
    }
}

/*
 * Declares a plain class whose only member, Update, has an empty body.
 */
using UnityEngine;

public class AnimationClipExtensions
{
    private void Update()
    {

    }
}

/*
 * Plays named in and out animation states on an Animator and reports each clip's length, so
 * callers can wait for an animation to finish.
 */
using UnityEngine;

public class BoxAnimator : MonoBehaviour
{
    public Animator Animator;
    public string InAnimName;
    public string OutAnimName;

    public void AnimateIn()
    {
        Animator.Play(InAnimName);
    }

    public void AnimateOut()
    {
        Animator.Play(OutAnimName);
    }

    public float GetOutClipLength()
    {
        return GetClipLength(OutAnimName);
    }

    public float GetInClipLength()
    {
        return GetClipLength(InAnimName);
    }

    /// <summary>
    /// Searches the controller's clips for an exact name match and returns 0.3 seconds when none
    /// matches.
    /// </summary>
    private float GetClipLength(string name)
    {
        RuntimeAnimatorController ac = Animator.runtimeAnimatorController;
        for (int i = 0; i < ac.animationClips.Length; i++)
        {
            if (ac.animationClips[i].name == name)
            {
                return ac.animationClips[i].length;
            }
        }

        return 0.3f;
    }
}

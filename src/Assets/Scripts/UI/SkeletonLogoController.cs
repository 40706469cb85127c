/*
 * Wraps a Spine SkeletonGraphic to play the named in, out and idle animations on track 0. Each
 * play call returns the animation's duration so callers can wait before the next one. On enable it
 * resolves the graphic and its state, and if startOnAwake is set it plays in, then idle.
 */
using System.Collections;
using UnityEngine;
using Spine;
using Spine.Unity;

public class SkeletonLogoController : MonoBehaviour
{

    public string inAnimation;
    public string outAnimation;
    public string idleAnimation;

    public SkeletonGraphic skeletonGraphic;
    public bool startOnAwake;

    public AnimationState spineAnimationState;
    public Skeleton skeleton;


    void UpdateReferences()
    {
        if (skeletonGraphic == null)
        {
            skeletonGraphic = GetComponent<SkeletonGraphic>();
        }

        if (skeletonGraphic)
        {
            spineAnimationState = skeletonGraphic.AnimationState;
            skeleton = skeletonGraphic.Skeleton;
        }
    }


    void OnEnable()
    {
        print($"skeletonGraphic ({skeletonGraphic})");
        if (skeletonGraphic == null)
            skeletonGraphic = GetComponent<SkeletonGraphic>();

        if (skeletonGraphic)
        {
            spineAnimationState = skeletonGraphic.AnimationState;
            skeleton = skeletonGraphic.Skeleton;
        }

        if (startOnAwake)
        {
            StartCoroutine(this.Loop());
        }
    }

    private IEnumerator Loop()
    {
        // References are read again after one frame, picking up a state that was still null at
        // enable.
        yield return null;

        this.UpdateReferences();

        yield return new WaitForSeconds(this.PlayInAnimation());

        this.PlayIdleAnimation();
    }

    public float PlayAnimation(string name, bool loop)
    {
        // Returns 0 when the graphic or state is missing, so callers waiting on the result
        // continue at once.
        if (!skeletonGraphic || this.spineAnimationState == null) return 0;
        
        // Setting track 0 replaces whatever was playing on it.
        TrackEntry track =  this.spineAnimationState.SetAnimation(0, name, loop);
        
        if (track != null && track.Animation != null)
        {
            // For a looping animation this is the length of one cycle.
            return track.Animation.Duration;
        }
        return 0;
    }

    public float PlayInAnimation()
    {
        return PlayAnimation(inAnimation, false);
    }

    public float PlayOutAnimation()
    {
        return PlayAnimation(outAnimation, false);
    }

    public float PlayIdleAnimation()
    {
        return PlayAnimation(idleAnimation, true);
    }
}

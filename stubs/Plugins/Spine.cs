// Stand-in for the Spine runtime (Spine) and its Unity components (Spine.Unity).
// Nothing is drawn or posed: AnimationState.SetAnimation puts a TrackEntry for the named animation on its
// track, and an animation's duration is the host's entry in Animation.durations (default Animation.defaultDuration).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    public class Animation
    {
        // Durations by animation name, filled by the host; other animations last defaultDuration seconds.
        public static readonly Dictionary<string, float> durations = new Dictionary<string, float>();
        public static float defaultDuration = 1f;

        public readonly string name;
        public float duration;

        public Animation(string name)
        {
            this.name = name;
            if (name == null || !durations.TryGetValue(name, out duration)) duration = defaultDuration;
        }

        public float Duration { get { return duration; } set { duration = value; } }
    }

    public class TrackEntry
    {
        public Animation animation;
        public int TrackIndex;
        public bool Loop;
        public float TrackTime;

        public Animation Animation { get { return animation; } }
    }

    public class AnimationState
    {
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (tracks.Count <= trackIndex) tracks.Add(null);
            TrackEntry entry = new TrackEntry { animation = new Animation(animationName), TrackIndex = trackIndex, Loop = loop };
            tracks[trackIndex] = entry;
            return entry;
        }
    }

    public class Skeleton
    {
        public float R = 1f, G = 1f, B = 1f, A = 1f;
        public string skinName;

        public void SetColor(Color color) { R = color.r; G = color.g; B = color.b; A = color.a; }
        public void SetSkin(string skinName) { this.skinName = skinName; }
    }
}

namespace Spine.Unity
{
    // Marks a string field as the name of a Spine animation (an inspector picker).
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : Attribute
    {
    }

    // A skeleton in the scene; tintBlack is its two-colour tint setting.
    public class SkeletonAnimation : MonoBehaviour
    {
        public bool tintBlack;
        [NonSerialized] public Skeleton skeleton = new Skeleton();
        [NonSerialized] AnimationState state = new AnimationState();

        public AnimationState AnimationState { get { return state; } }
    }

    // A skeleton on a UI canvas; freeze stops its animation.
    public class SkeletonGraphic : MaskableGraphic
    {
        public bool freeze;
        [NonSerialized] Skeleton skeleton = new Skeleton();
        [NonSerialized] AnimationState state = new AnimationState();

        public Skeleton Skeleton { get { return skeleton; } }
        public AnimationState AnimationState { get { return state; } }
    }
}

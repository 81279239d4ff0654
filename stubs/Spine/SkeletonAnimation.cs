// Stand-in for the Spine runtime's Unity renderer (Spine.Unity.SkeletonAnimation, SpineAnimationAttribute):
// it draws nothing; its Update advances the animation state with Time.deltaTime, raising its events.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        readonly Spine.AnimationState animationState = new Spine.AnimationState();

        public Spine.AnimationState state { get { return animationState; } }

        // Clears every track (raising End for what was playing); event handlers stay subscribed.
        public void ClearState() { animationState.ClearTracks(); }

        void Update() { animationState.Update(Time.deltaTime); }
    }

    // Marks a string field as the name of an animation (an inspector drop-down in the editor).
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimationAttribute : Attribute
    {
        public SpineAnimationAttribute(string startsWith = "", string dataField = "", bool includeNone = true) { }
    }
}

// Stand-in for the Spine animation runtime (Spine, Spine.Unity), not Spine itself: a skeleton is its
// named slots, each visible or not, and an animation is only its name. Nothing is drawn.
using System;
using System.Linq;
using UnityEngine;

namespace Spine
{
    public class Slot
    {
        public readonly string name;
        public bool Visible = true;
        public Slot(string name) { this.name = name; }
    }

    public class Skeleton
    {
        readonly Slot[] m_slots;
        public Skeleton(string[] slotNames) { m_slots = slotNames.Select(n => new Slot(n)).ToArray(); }
        /// <summary>Null when the skeleton has no such slot.</summary>
        public Slot FindSlot(string slotName) { return m_slots.FirstOrDefault(s => s.name == slotName); }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public string AnimationName;
    }

    public class SkeletonAnimator : MonoBehaviour
    {
        public string[] slotNames = new string[0];
        [NonSerialized] Skeleton m_skeleton;
        public Skeleton skeleton { get { return m_skeleton ?? (m_skeleton = new Skeleton(slotNames)); } }
    }
}

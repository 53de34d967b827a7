using System;


using Microsoft.DirectX;

namespace Brume
{
    /// <summary>
    /// a brumeAnimation is element (such as model) witch animation keys
    /// </summary>
    public class BrumeAnimation
    {
        public BrumeAnimationParams Type;

        /// <summary>
        /// name of the Animation, used for identification
        /// </summary>
        public string Name;

        /// <summary>
        /// animatable elements containing the keys
        /// </summary>
        public BrumeAnimatedElement[] AnimatedElements;
        
        /// <summary> total length in time </summary>
        public double TotalTime;

        /// <summary>
        /// Name, AnimatedElements and TotalTime are left unset.
        /// </summary>
        public BrumeAnimation(BrumeAnimationParams type) {
            Type = type;
        }

        /// <summary>
        /// removes a target object from every animated element of the brumeAnimation
        /// </summary>
        /// <param name="objectName">the name of the target object to remove</param>
        public void ResetCache(string objectName) {
            // A null or empty element array does nothing. Elements without a target dictionary are
            // skipped.
            if (this.AnimatedElements != null && this.AnimatedElements.Length > 0) {
                for (int i = 0; i < AnimatedElements.Length; i++) {
                    if (AnimatedElements[i].TargetObject != null) {
                        // TargetObject is a reference, so the removal is seen through the struct
                        // copy in the array.
                        AnimatedElements[i].TargetObject.Remove(objectName);
                    }
                }
            }
        }
    }
}

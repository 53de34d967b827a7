using System.Collections.Generic;

using Microsoft.DirectX;

namespace Brume
{
    /// <summary>
    /// a brumeAnimatedElement is a movable single object (such as an object's part) witch animation
    /// </summary>
    public struct BrumeAnimatedElement
    {
        /// <summary>
        /// name of the animatable element, used for identification
        /// </summary>
        public string Name;

        /// <summary>
        /// objects who will be the target for the animation
        /// </summary>
        public Dictionary<string,BrumeObject> TargetObject;

        /// <summary>
        /// set of rotation key
        /// </summary>
        public BrumeRotationKey[] RotationKeys;

        /// <summary>
        /// set of scale keys
        /// </summary>
        public BrumeScaleKey[] ScaleKeys;

        /// <summary>
        /// set of translation keys
        /// </summary>
        public BrumeTranslationKey[] TranslationKeys;
    }
}

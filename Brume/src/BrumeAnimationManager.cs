using System;
using System.Collections.Generic;

namespace Brume
{
    /// <summary>
    /// Plays the keyframe animations of complex meshes. Animations are registered by name from
    /// the meshes that hold them; an object is played while its Animation is set.
    /// </summary>
    public static class BrumeAnimationManager
    {
        private static Dictionary<string, BrumeAnimation> animations = new Dictionary<string, BrumeAnimation>();
        private static List<BrumeObject> objects = new List<BrumeObject>();

        /// <summary>
        /// Registers every animation of the mesh under its name; a name already known keeps its
        /// first animation.
        /// </summary>
        public static void AddAnimationsFromMesh(BrumeComplexMesh mesh)
        {
            if (mesh.animations == null)
                return;
            foreach (BrumeAnimation animation in mesh.animations)
            {
                if (animation != null && animation.Name != null && !animations.ContainsKey(animation.Name))
                    animations.Add(animation.Name, animation);
            }
        }

        /// <summary>
        /// Returns the registered animation of that name, or null.
        /// </summary>
        public static BrumeAnimation GetAnimation(string name)
        {
            BrumeAnimation animation;
            animations.TryGetValue(name, out animation);
            return animation;
        }

        public static void AddObject(BrumeObject obj)
        {
            if (!objects.Contains(obj))
                objects.Add(obj);
        }

        public static void RemoveObject(BrumeObject obj)
        {
            objects.Remove(obj);
        }

        /// <summary>
        /// Advances every played object by the elapsed time (milliseconds, as the engine's
        /// frames give it) and poses its frames from the keys.
        /// </summary>
        public static void Move(float fElapsedTime)
        {
            HashSet<BrumeObject> scene = null;
            Brume sceneOf = null;
            // A copy, so that AnimationEnd handlers may change animations.
            foreach (BrumeObject obj in objects.ToArray())
            {
                BrumeAnimation animation = obj.Animation;
                BrumeAnimationStates states = obj.AnimationStates;
                if (animation == null || animation.AnimatedElements == null || states.Terminated)
                    continue;
                // Objects taken out of the scene keep their animation but are not played.
                if (obj.Parent == null)
                {
                    // Per engine: objects of another (closed) window stay registered here.
                    if (scene == null || sceneOf != obj.brume)
                    {
                        scene = new HashSet<BrumeObject>(obj.brume.GetObjects());
                        sceneOf = obj.brume;
                    }
                    if (!scene.Contains(obj) && !obj.brume.Internals.Contains(obj))
                        continue;
                }

                double totalTime = GetTotalTime(animation);
                bool ended = false;
                states.CurrentTime += fElapsedTime / 1000.0;
                if (states.CurrentTime >= totalTime)
                {
                    ended = true;
                    if (states.PlayMode == BrumeAnimationParams.PLAY_ONCE || totalTime <= 0)
                    {
                        states.CurrentTime = totalTime;
                        states.Terminated = true;
                    }
                    else
                        states.CurrentTime %= totalTime;
                }

                obj.OnAnimationKeyFrame();
                for (int i = 0; i < animation.AnimatedElements.Length; i++)
                {
                    BrumeObject target = FindTarget(obj, ref animation.AnimatedElements[i]);
                    // The root object is placed by the game, so only the frames under it move.
                    if (target != null && target != obj)
                        target.SetLocalMatrix(ComputeMatrix(animation.AnimatedElements[i], target.MeshFrame, states.CurrentTime));
                }
                obj.OnAfterAnimationKeyFrame();

                if (ended)
                    obj.OnAnimationEnd();
            }
        }

        /// <summary>
        /// The animation's length, or its last key when no length was given.
        /// </summary>
        private static double GetTotalTime(BrumeAnimation animation)
        {
            if (animation.TotalTime > 0)
                return animation.TotalTime;
            double last = 0;
            foreach (BrumeAnimatedElement element in animation.AnimatedElements)
            {
                if (element.RotationKeys != null && element.RotationKeys.Length > 0)
                    last = Math.Max(last, element.RotationKeys[element.RotationKeys.Length - 1].Time);
                if (element.ScaleKeys != null && element.ScaleKeys.Length > 0)
                    last = Math.Max(last, element.ScaleKeys[element.ScaleKeys.Length - 1].Time);
                if (element.TranslationKeys != null && element.TranslationKeys.Length > 0)
                    last = Math.Max(last, element.TranslationKeys[element.TranslationKeys.Length - 1].Time);
            }
            return last;
        }

        /// <summary>
        /// The node of obj standing for the element's frame, cached per object name.
        /// </summary>
        private static BrumeObject FindTarget(BrumeObject obj, ref BrumeAnimatedElement element)
        {
            if (element.TargetObject == null)
                element.TargetObject = new Dictionary<string, BrumeObject>();

            BrumeObject target;
            if (!element.TargetObject.TryGetValue(obj.name, out target))
            {
                BrumeComplexMesh mesh = obj.Mesh as BrumeComplexMesh;
                BrumeMeshFrame frame = (mesh != null && mesh.rootFrame != null && element.Name != null) ? mesh.rootFrame.Find(element.Name) : null;
                target = (frame != null) ? obj.FindChildByMeshFrame(frame) : null;
                element.TargetObject[obj.name] = target;
            }
            return target;
        }

        /// <summary>
        /// Local matrix scale * rotation * translation at that time. A part without keys keeps
        /// the frame's initial one.
        /// </summary>
        private static BrumeMatrix ComputeMatrix(BrumeAnimatedElement element, BrumeMeshFrame frame, double time)
        {
            BrumeMatrix matrix = frame.InitialTransformation;
            bool hasScale = element.ScaleKeys != null && element.ScaleKeys.Length > 0;
            bool hasRotation = element.RotationKeys != null && element.RotationKeys.Length > 0;

            if (hasScale || hasRotation)
            {
                BrumeMatrix rotation = BrumeMatrix.Identity;
                if (hasRotation)
                {
                    int i = FindKey(element.RotationKeys.Length, k => element.RotationKeys[k].Time, time);
                    BrumeRotationKey k0 = element.RotationKeys[i];
                    BrumeRotationKey k1 = element.RotationKeys[Math.Min(i + 1, element.RotationKeys.Length - 1)];
                    rotation = BrumeMatrix.RotationQuaternion(BrumeQuaternion.Slerp(k0.Rotation, k1.Rotation, Blend(k0.Time, k1.Time, time)));
                }
                if (hasScale)
                {
                    int i = FindKey(element.ScaleKeys.Length, k => element.ScaleKeys[k].Time, time);
                    BrumeScaleKey k0 = element.ScaleKeys[i];
                    BrumeScaleKey k1 = element.ScaleKeys[Math.Min(i + 1, element.ScaleKeys.Length - 1)];
                    BrumeVector scale = BrumeVector.Lerp(k0.Scale, k1.Scale, Blend(k0.Time, k1.Time, time));
                    rotation = BrumeMatrix.Scaling(scale.X, scale.Y, scale.Z) * rotation;
                }
                rotation.M41 = matrix.M41;
                rotation.M42 = matrix.M42;
                rotation.M43 = matrix.M43;
                matrix = rotation;
            }

            if (element.TranslationKeys != null && element.TranslationKeys.Length > 0)
            {
                int i = FindKey(element.TranslationKeys.Length, k => element.TranslationKeys[k].Time, time);
                BrumeTranslationKey k0 = element.TranslationKeys[i];
                BrumeTranslationKey k1 = element.TranslationKeys[Math.Min(i + 1, element.TranslationKeys.Length - 1)];
                BrumeVector translation = BrumeVector.Lerp(k0.Translation, k1.Translation, Blend(k0.Time, k1.Time, time));
                matrix.M41 = translation.X;
                matrix.M42 = translation.Y;
                matrix.M43 = translation.Z;
            }
            return matrix;
        }

        /// <summary>
        /// Index of the last key at or before time (0 before the first key); keys are in time
        /// order.
        /// </summary>
        private static int FindKey(int count, Func<int, double> keyTime, double time)
        {
            int i = 0;
            while (i + 1 < count && keyTime(i + 1) <= time)
                i++;
            return i;
        }

        /// <summary>
        /// Position of time between two key times, from 0 to 1.
        /// </summary>
        private static float Blend(double time0, double time1, double time)
        {
            if (time1 <= time0)
                return 0f;
            return (float)Math.Min(1.0, Math.Max(0.0, (time - time0) / (time1 - time0)));
        }
    }
}

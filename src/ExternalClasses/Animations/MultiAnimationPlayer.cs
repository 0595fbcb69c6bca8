/*
 * Plays several clips at once on one skinned model, with one ClipLayer per animation layer. Each
 * layer writes keyframes only for its own active bones into a shared bone-transform array. Takes
 * are started, stopped and queried by name through Animations.GetTake, which supplies the take's
 * layer index and clip. Update then runs three stages in order: local bone transforms from
 * keyframes, world transforms down the hierarchy, and skin transforms against the inverse bind
 * pose. Bones no running layer touches keep their last written value, starting from the bind pose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace ExternalClasses.Animations
{
    public class MultiAnimationPlayer
    {

        public const string Idle = "Idle";
        public const string Walk = "Walk";
        public const string Run = "Run";

        /// <summary>
        /// Built in the same order as AnimData.Layers.Layers, so a take's LayerIndex indexes this
        /// list directly.
        /// </summary>
        public List<ClipLayer> ThisCharactersAnimations;

        public Animations AnimData;

        private Matrix[] boneTransforms;
        private Matrix[] worldTransforms;
        private Matrix[] skinTransforms;

        private SkinningData skinningDataValue;

        public MultiAnimationPlayer(Animations anim)
        {
            skinningDataValue = anim.skinningData;

            AnimData = anim;

            // Allocate the transform matrices that we will use to animate the model.
            boneTransforms = new Matrix[skinningDataValue.BindPose.Count];
            worldTransforms = new Matrix[skinningDataValue.BindPose.Count];
            skinTransforms = new Matrix[skinningDataValue.BindPose.Count];
            // Start at the first frame of the current animation clip.
            skinningDataValue.BindPose.CopyTo(boneTransforms, 0);

            ThisCharactersAnimations = new List<ClipLayer>();
            for (int i=0;i<anim.Layers.Layers.Count;i++)
            {
                ThisCharactersAnimations.Add(new ClipLayer(anim.Layers.Layers[i])); // add new layers
            }
        }

        /// <summary>
        /// Starts the take looping (Once = false).
        /// </summary>
        public void StartTake(string name)
        {
            StartTake(name, false);
        }
        /// <summary>
        /// start take from layer
        /// </summary>
        public void StartTake(string name, bool Once)
        {
            AnimationTake t = AnimData.GetTake(name);
            // Unknown names were already logged by GetTake and are ignored here.
            if (t == null) return;
            ThisCharactersAnimations[t.LayerIndex].Reset(t.ClipData, Once);
        }

        public void StopTake(string name)
        {
            AnimationTake t = AnimData.GetTake(name);
            if (t == null) return;
            // Running belongs to the layer, so this stops whatever take that layer is playing, not
            // just the named one.
            ThisCharactersAnimations[t.LayerIndex].Running = false;
        }
        public void StopAllTakes()
        {
            for (int i = 0; i< ThisCharactersAnimations.Count; i++)
            {
                ThisCharactersAnimations[i].Running = false;
            }
        }
        /// <summary>
        /// Returns 0 for an unknown take, which cannot be told apart from a take at its start.
        /// </summary>
        public float GetTakeProgress(string name)
        {
            AnimationTake t = AnimData.GetTake(name);
            if (t == null) return 0;
            return ThisCharactersAnimations[t.LayerIndex].Progress;
        }
        public bool IsTakeRunning(string name)
        {
            AnimationTake t = AnimData.GetTake(name);
            if (t == null) return false;
            return ThisCharactersAnimations[t.LayerIndex].Running;
        }

        /// <summary>
        /// The order matters: world transforms read bone transforms, and skin transforms read world
        /// transforms.
        /// </summary>
        public void Update(TimeSpan time, bool relativeToCurrentTime, Matrix rootTransform)
        {
            UpdateBoneTransforms(time, relativeToCurrentTime);
            UpdateWorldTransforms(rootTransform);
            UpdateSkinTransforms();
        }
        /// <summary>
        /// With relativeToCurrentTime, time is an elapsed delta added to the layer's ClipTime;
        /// otherwise it is an absolute position and Progress is not updated. Looping example:
        /// duration 2s, ClipTime 1.5s, delta 0.8s gives 2.3s, wrapped to 0.3s, Progress 0.15.
        /// </summary>
        public void UpdateBoneTransforms(TimeSpan time, bool relativeToCurrentTime)
        {
            for (int i = 0; i < ThisCharactersAnimations.Count; i++)
            {
                if (ThisCharactersAnimations[i].Running)
                {
                    if (ThisCharactersAnimations[i].Clip == null && ThisCharactersAnimations[i].Running)
                        throw new InvalidOperationException("AnimationPlayer.Update was called before StartPrimaryClip");

                    ThisCharactersAnimations[i].Time = time;

                    if (relativeToCurrentTime)
                    {
                        ThisCharactersAnimations[i].Time += ThisCharactersAnimations[i].ClipTime;

                        // Only times strictly past the duration count as the end. A time exactly
                        // equal to the duration takes the else branch, gets Progress 1, and is
                        // then reset to zero below.
                        if (ThisCharactersAnimations[i].Time > ThisCharactersAnimations[i].Clip.Duration)
                        {
                            // A one-shot layer stops here, so the second block skips it and
                            // keyframes after the last ones read are not applied.
                            if (ThisCharactersAnimations[i].RunOnce)
                            {
                                ThisCharactersAnimations[i].Progress = 1;
                                ThisCharactersAnimations[i].Running = false;
                            }
                            else
                            {
                                // The Duration > 0 guard keeps a zero-length clip from looping
                                // forever.
                                while (ThisCharactersAnimations[i].Clip.Duration > TimeSpan.Zero && ThisCharactersAnimations[i].Time >= ThisCharactersAnimations[i].Clip.Duration)
                                    ThisCharactersAnimations[i].Time -= ThisCharactersAnimations[i].Clip.Duration;

                                ThisCharactersAnimations[i].Progress = (float)(ThisCharactersAnimations[i].Time.TotalSeconds / ThisCharactersAnimations[i].Clip.Duration.TotalSeconds);
                            }
                        }
                        else
                        {
                            ThisCharactersAnimations[i].Progress = (float)(ThisCharactersAnimations[i].Time.TotalSeconds / ThisCharactersAnimations[i].Clip.Duration.TotalSeconds);
                        }
                    }
                }
                if (ThisCharactersAnimations[i].Running)
                {
                    // A time out of range, possible in absolute mode, restarts the clip at zero.
                    if (ThisCharactersAnimations[i].Time < TimeSpan.Zero || ThisCharactersAnimations[i].Time >= ThisCharactersAnimations[i].Clip.Duration)
                        ThisCharactersAnimations[i].Time = TimeSpan.Zero;

                    // When time goes backwards (wrap or restart), the keyframe cursor rewinds to
                    // replay from the first keyframe. Otherwise it resumes where the last update
                    // stopped, which needs keyframes sorted by time.
                    if (ThisCharactersAnimations[i].Time < ThisCharactersAnimations[i].ClipTime)
                        ThisCharactersAnimations[i].Keyframe = 0;

                    ThisCharactersAnimations[i].ClipTime = ThisCharactersAnimations[i].Time;

                    IList<Keyframe> keyframes = ThisCharactersAnimations[i].Clip.Keyframes;

                    // No interpolation: each active bone ends with the transform of its latest
                    // keyframe at or before ClipTime.
                    while (ThisCharactersAnimations[i].Keyframe < keyframes.Count)
                    {
                        Keyframe keyframe = keyframes[ThisCharactersAnimations[i].Keyframe];

                        // Stop when we've read up to the current time position.
                        if (keyframe.Time > ThisCharactersAnimations[i].ClipTime) break;

                        // Use this keyframe only if bone is tagged as active in layers.
                        if (ThisCharactersAnimations[i].Layer.ActiveBoneIndexes.Contains(keyframe.Bone))
                            boneTransforms[keyframe.Bone] = keyframe.Transform;

                        ThisCharactersAnimations[i].Keyframe++;
                    }
                }
            }
            
        }
        /// <summary>
        /// Needs SkeletonHierarchy to list every parent before its children, so
        /// worldTransforms[parentBone] is already computed when a child reads it.
        /// </summary>
        public void UpdateWorldTransforms(Matrix rootTransform)
        {
            // Root bone.
            worldTransforms[0] = boneTransforms[0] * rootTransform;

            // Child bones.
            for (int bone = 1; bone < worldTransforms.Length; bone++)
            {
                int parentBone = skinningDataValue.SkeletonHierarchy[bone];

                worldTransforms[bone] = boneTransforms[bone] * worldTransforms[parentBone];
            }
        }
        public void UpdateSkinTransforms()
        {
            for (int bone = 0; bone < skinTransforms.Length; bone++)
            {
                // Inverse bind pose times world transform gives the matrix that moves a bind-pose
                // vertex to its animated world position.
                skinTransforms[bone] = skinningDataValue.InverseBindPose[bone] * worldTransforms[bone];
            }
        }
        /// <summary>
        /// These getters return the live internal arrays, which the next Update overwrites. Changes
        /// to the bone array persist for bones no layer animates.
        /// </summary>
        public Matrix[] GetBoneTransforms()
        {
            return boneTransforms;
        }
        public Matrix[] GetWorldTransforms()
        {
            return worldTransforms;
        }
        public Matrix[] GetSkinTransforms()
        {
            return skinTransforms;
        }
    }
}

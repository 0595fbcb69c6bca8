/*
 * Builds a skinned model at content build time and attaches its skeleton and clips as SkinningData
 * in the model's Tag. It flattens the skeleton and records, for each bone, its local bind
 * transform, the inverse of its absolute bind transform, its parent's index and a name-to-index
 * entry. It then turns each animation's channels into one keyframe list per clip, sorted by time.
 * ModelProcessor then builds the model with SkinnedEffect.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using ExternalClasses.Animations;

namespace ExternalClasses.Pipeline
{
    /// <summary>
    /// Processes a skinned model as ModelProcessor does, drawn with SkinnedEffect, and puts its
    /// skeleton and animation clips into the model's Tag as SkinningData.
    /// </summary>
    [ContentProcessor(DisplayName = "Skinned Model")]
    public class SkinnedModelProcessor : ModelProcessor
    {
        public override ModelContent Process(NodeContent input, ContentProcessorContext context)
        {
            BoneContent skeleton = MeshHelper.FindSkeleton(input);
            if (skeleton == null)
                throw new InvalidContentException("Input skeleton not found.");

            // Root first, each parent before its children, as MultiAnimationPlayer expects.
            IList<BoneContent> bones = MeshHelper.FlattenSkeleton(skeleton);

            List<Matrix> bindPose = new List<Matrix>();
            List<Matrix> inverseBindPose = new List<Matrix>();
            List<int> skeletonHierarchy = new List<int>();
            Dictionary<string, int> boneIndices = new Dictionary<string, int>();

            foreach (BoneContent bone in bones)
            {
                bindPose.Add(bone.Transform);
                // The inverse absolute bind transform takes a vertex from model space into the
                // bone's space; multiplied by the bone's animated world transform it gives the
                // skin matrix, which is identity at bind pose.
                inverseBindPose.Add(Matrix.Invert(bone.AbsoluteTransform));
                // The root's parent is not a BoneContent, so the cast gives null and IndexOf gives
                // -1; the root's first child gets 0.
                skeletonHierarchy.Add(bones.IndexOf(bone.Parent as BoneContent));
                // Count before Add equals the bone's position in bones, so each name maps to the
                // same index as the lists above; a duplicate bone name makes Add throw.
                boneIndices.Add(bone.Name, boneIndices.Count);
            }

            Dictionary<string, AnimationClip> animationClips = new Dictionary<string, AnimationClip>();
            foreach (KeyValuePair<string, AnimationContent> animation in skeleton.Animations)
            {
                List<Keyframe> keyframes = new List<Keyframe>();
                foreach (KeyValuePair<string, AnimationChannel> channel in animation.Value.Channels)
                {
                    int boneIndex;
                    // Every channel must name a bone of the flattened skeleton; a channel for any
                    // other node fails the build.
                    if (!boneIndices.TryGetValue(channel.Key, out boneIndex))
                        throw new InvalidContentException("Animation " + animation.Key + " keys unknown bone " + channel.Key + ".");

                    foreach (AnimationKeyframe key in channel.Value)
                        keyframes.Add(new Keyframe(boneIndex, key.Time, key.Transform));
                }

                // Stable, so keys of the same time keep their channel order.
                keyframes = keyframes.OrderBy(k => k.Time).ToList();
                animationClips.Add(animation.Key, new AnimationClip(animation.Value.Duration, keyframes));
            }

            // Set before base.Process so the materials it builds use SkinnedEffect.
            DefaultEffect = MaterialProcessorDefaultEffect.SkinnedEffect;
            ModelContent model = base.Process(input, context);
            model.Tag = new SkinningData(animationClips, bindPose, inverseBindPose, skeletonHierarchy, boneIndices);
            return model;
        }
    }
}

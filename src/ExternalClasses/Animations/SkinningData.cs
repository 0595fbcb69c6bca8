using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;

namespace ExternalClasses.Animations
{
    /// <summary> skeleton and clips of a skinned model, carried in the model's Tag </summary>
    public class SkinningData
    {
        /// <summary> constructor </summary>
        public SkinningData(Dictionary<string, AnimationClip> animationClips, List<Matrix> bindPose,
            List<Matrix> inverseBindPose, List<int> skeletonHierarchy, Dictionary<string, int> boneIndices)
        {
            AnimationClips = animationClips;
            BindPose = bindPose;
            InverseBindPose = inverseBindPose;
            SkeletonHierarchy = skeletonHierarchy;
            BoneIndices = boneIndices;
        }

        /// <summary> for XNBimporter only </summary>
        private SkinningData()
        {
        }

        /// <summary> animation clips by name </summary>
        [ContentSerializer]
        public Dictionary<string, AnimationClip> AnimationClips { get; private set; }

        /// <summary> each bone's transform relative to its parent, in bind pose </summary>
        [ContentSerializer]
        public List<Matrix> BindPose { get; private set; }

        /// <summary> inverse of each bone's absolute bind pose transform </summary>
        [ContentSerializer]
        public List<Matrix> InverseBindPose { get; private set; }

        /// <summary> index of each bone's parent, -1 for the root </summary>
        [ContentSerializer]
        public List<int> SkeletonHierarchy { get; private set; }

        /// <summary> bone index by bone name </summary>
        [ContentSerializer]
        public Dictionary<string, int> BoneIndices { get; private set; }
    }
}

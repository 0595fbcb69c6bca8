using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using System;

namespace ExternalClasses.Animations
{
    /// <summary> pose and time of bone </summary>
    public class Keyframe                                           
    {
        /// <summary> constructor </summary>
        public Keyframe(int bone, TimeSpan time, Matrix transform)
        {
            // Bone is an index into the model's bones. It is not range-checked here.
            this.Bone = bone;
            this.Time = time;
            this.Transform = transform;
        }

        /// <summary> for XNBimporter only </summary>
        private Keyframe()
        {
        }

        /// <summary> index of bone to which this keyframe belongs </summary>
        [ContentSerializer]
        public int Bone { get; private set; }

        /// <summary> time of this keyframe in seconds </summary>
        [ContentSerializer]
        public TimeSpan Time { get; private set; }

        /// <summary> transform of this keyframe </summary>
        [ContentSerializer]
        public Matrix Transform { get; private set; }
    }
}

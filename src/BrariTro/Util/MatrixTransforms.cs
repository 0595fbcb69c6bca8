using Microsoft.Xna.Framework;
using System;
using System.Linq;

namespace BrariTro.Util
{
    /// <summary>
    /// Support class that holds scaling, rotation and translation data
    /// and builds a Matrix from that data.
    /// </summary>
    [Serializable()]
    public class MatrixTransforms
    {
        public Vector3 Translation { get; set; }

        public Vector3 Rotation { get; set; }

        public Vector3 Scale { get; set; }

        /// <summary>
        /// Applies the Scale, Rotation and Translation properties to the given Matrix.
        /// </summary>
        /// <returns></returns>
        public Matrix CreateTransform(Matrix m)
        {

            // Scale is applied only when all three components are positive. For example, (2, 0, 1)
            // or any negative component skips scaling entirely.
            if (Scale.X > 0 && Scale.Y > 0 && Scale.Z > 0)
            {
                m *= Matrix.CreateScale(this.Scale);
            }

            // Angles are in degrees. With XNA row vectors the order is scale, then X, Y and Z
            // rotation, then translation, all appended after the incoming m. Reordering these
            // steps changes the result.
            if (this.Rotation.X != 0)
            {
                m *= Matrix.CreateRotationX(MathHelper.ToRadians(this.Rotation.X));
            }

            if (this.Rotation.Y != 0)
            {
                m *= Matrix.CreateRotationY(MathHelper.ToRadians(this.Rotation.Y));
            }

            if (this.Rotation.Z != 0)
            {
                m *= Matrix.CreateRotationZ(MathHelper.ToRadians(this.Rotation.Z));
            }

            if (this.Translation != Vector3.Zero)
            {
                m *= Matrix.CreateTranslation(this.Translation);
            }

            return m;
        }

        /// <summary>
        /// Builds a Matrix from the three Translation, Rotation and Scale properties.
        /// </summary>
        /// <returns></returns>
        public Matrix CreateTransform()
        {
            return CreateTransform(Matrix.Identity);
        }

        /// <summary>
        /// Scale starts at One and the other vectors at zero, so a new instance yields the identity
        /// matrix.
        /// </summary>
        public MatrixTransforms()
        {
            this.Scale = Vector3.One;
        }
    }
}

using System.ComponentModel;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using ExternalClasses.Util;



namespace BrariTro.Util
{
    /// <summary>
    /// A simple look-at camera.  This camera creates a basic view matrix
    /// from its position, target and up vectors that can be applied to any 3D
    /// objects you render.
    /// </summary>
    /// 
    public class Camera
    {
        [Category("Camera Look At")]
        public Vector3 Position;
        [Category("Camera Look At")]
        public Vector3 Up;
        [Category("Camera Look At")]
        public Vector3 Target;

        public Camera()
        {
            Default();
        }

        /// <summary>
        /// set default values for camera look at
        /// </summary>
        public void Default()
        {
            // The default view looks from (0, 1, 6) at the origin with +Y up.
            Position = new Vector3(0, 1, 6);
            Target = Vector3.Zero;
            Up = Vector3.Up;
        }

        /// <summary>
        ///  return CreateLookAt value
        /// </summary>
        /// <returns>Matrix</returns>
        public Matrix CameraLookAt()
        {
            // Up must not be parallel to Target minus Position, or the view matrix degenerates.
            return Matrix.CreateLookAt(Position, Target, Up);
        }

        
    }

    /// <summary>
    /// Perspective containing filed of view and other values
    /// </summary>
    public class Perspective
    {
        /// <summary>
        /// width / height as float
        /// </summary>
        public float AspectRatio { get; set; }
        /// <summary>
        /// field of view in radians, DEFAULT = .7853982f
        /// </summary>
        public float FieldOfView { get; set; }
        public float NearPlaneDistance { get; set; }
        public float FarPlaneDistance { get; set; }

        public static Perspective Default(GraphicsDeviceManager graphics)
        {
            Perspective perspective = new Perspective();
            // The width is cast to float, so 1000 by 600 gives about 1.667 rather than 1. A height
            // of zero gives infinity.
            perspective.AspectRatio = (float)graphics.PreferredBackBufferWidth / graphics.PreferredBackBufferHeight;
            perspective.FieldOfView = MathHelper.PiOver4;
            perspective.FarPlaneDistance = 1000f;
            perspective.NearPlaneDistance = .1f;

            return perspective;
        }

        /// <summary>
        /// return CreatePerspectiveFieldOfView used in populating projection Matrix
        /// </summary>
        /// <returns>Matrix</returns>
        public Matrix PerspectiveFiledOfView()
        {
            // XNA's CreatePerspectiveFieldOfView throws when the near distance is not positive or
            // is not less than the far distance.
            return Matrix.CreatePerspectiveFieldOfView(this.FieldOfView, this.AspectRatio, this.NearPlaneDistance, this.FarPlaneDistance);
        }

        public override string ToString()
        {
            return
                string.Format("FiledOfView={0} AspectRatio={1} NearPlaneDistance={2} FarPlaneDistance={3}", FieldOfView, AspectRatio, NearPlaneDistance, FarPlaneDistance);
        }
    }
}

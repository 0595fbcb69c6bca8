/*
 * Bundles a look-at Camera and a Perspective into one object. The category and
 * expandable-converter attributes let tools such as a property grid show each one as a nested,
 * editable group.
 */
using System.ComponentModel;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using ExternalClasses.Util;



namespace BrariTro.Util
{
    public class CameraAndPerspective
    {
        public CameraAndPerspective()
        {
            this.CameraConfig = new Camera();

            Perspective perspective = new Perspective();
            // The ratio is fixed at 1000 by 600, about 1.667, and is not read from the back
            // buffer. The float literals keep the division from truncating to 1.
            perspective.AspectRatio = 1000f / 600f;
            perspective.FarPlaneDistance = 1000f;
            perspective.NearPlaneDistance = .1f;
            perspective.FieldOfView = MathHelper.PiOver4;

            this.PerspectiveConfig = perspective;
        }

        /// <summary>
        /// Field Of View and World config settings data request
        /// </summary>
        [Category("Perspective Filed Of View"),
             TypeConverter(typeof(ExpandableObjectConverter))]
        public Perspective PerspectiveConfig { get; set; }

        /// <summary>
        /// Camera settings look at 
        /// </summary>
        [Category("Camera Look At"),
             TypeConverter(typeof(ExpandableObjectConverter))]
        public Camera CameraConfig { get; set; }

    }
}

/*
 * Maps a logical area of given width and height onto viewport pixels, with y flipped so logical y
 * = 0 is the bottom of the screen. Positions and sizes use the same two scale factors and round to
 * the nearest pixel.
 */
using Microsoft.Xna.Framework.Graphics;
using System;

namespace BrariTro.Util
{
    class RelativeCoordinatesToPixels
    {
        private double relativeCoordinateTrasformation_X, relativeCoordinateTrasformation_Y, posX, posY;


        public RelativeCoordinatesToPixels(double width, double height, Viewport vp)
        {
            posX = 0;
            // With posY = height, logical y = height maps to pixel 0. For height 5 on a 400-pixel
            // viewport (factor 80), TransformY(1) = round(4 * 80) = 320.
            posY = height;
            relativeCoordinateTrasformation_X = vp.Width / width;
            relativeCoordinateTrasformation_Y = vp.Height / height;
        }

        public int TransformX(double x)
        {
            return (int)Math.Round((posX + x) * relativeCoordinateTrasformation_X);
        }

        public int TransformY(double y)
        {
            return (int)Math.Round((posY - y) * relativeCoordinateTrasformation_Y);
        }

        public int TransformWidth(double w)
        {
            return (int)Math.Round(w * relativeCoordinateTrasformation_X);
        }

        public int TransformHeight(double h)
        {
            return (int)Math.Round(h * relativeCoordinateTrasformation_Y);
        }
    }
}

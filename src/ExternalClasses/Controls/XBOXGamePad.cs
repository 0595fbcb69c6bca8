/*
 * Static helpers that poll XNA GamePad state for the four player slots. They count connected pads,
 * check a fixed set of buttons on one pad or on all pads, and pick the first pad with a button
 * held. Every check calls GamePad.GetState again, so one call sees several moments, not a single
 * snapshot. Nothing keeps state between calls, so a held button is reported on every poll, not
 * just once when it goes down.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ExternalClasses.Controls
{
    public class XBOXGamePad
    {

        /// <summary>
        /// Counts pads without saying which slots they use. Pads in slots One and Three give 2.
        /// </summary>
        public static int GetNumberOfXBOXGamePads()
        {
            int retval = 0;

            if (GamePad.GetState(PlayerIndex.One).IsConnected)
                retval++;

            if (GamePad.GetState(PlayerIndex.Two).IsConnected)
                retval++;

            if (GamePad.GetState(PlayerIndex.Three).IsConnected)
                retval++;

            if (GamePad.GetState(PlayerIndex.Four).IsConnected)
                retval++;

            return retval;
        }

        /// <summary>
        /// Only A, B, X, Y, Start, both stick clicks and both shoulders count. Back, triggers and
        /// D-pad are ignored. Returns on the first pressed button found.
        /// </summary>
        public static bool IsAnyButtonPressed(PlayerIndex index)
        {
            if (GamePad.GetState(index).Buttons.A == ButtonState.Pressed)
                return true;

            if (GamePad.GetState(index).Buttons.B == ButtonState.Pressed)
                return true;

            if (GamePad.GetState(index).Buttons.X == ButtonState.Pressed)
                return true;

            if (GamePad.GetState(index).Buttons.Y == ButtonState.Pressed)
                return true;

            if (GamePad.GetState(index).Buttons.Start == ButtonState.Pressed)
                return true;

            if (GamePad.GetState(index).Buttons.RightStick == ButtonState.Pressed)
                return true;

            if (GamePad.GetState(index).Buttons.RightShoulder == ButtonState.Pressed)
                return true;

            if (GamePad.GetState(index).Buttons.LeftStick == ButtonState.Pressed)
                return true;

            if (GamePad.GetState(index).Buttons.LeftShoulder == ButtonState.Pressed)
                return true;

            return false;
        }

        public static bool IsAnyButtonAtAnyGamePadPressed()
        {
            if (IsAnyButtonPressed(PlayerIndex.One))
                return true;

            if (IsAnyButtonPressed(PlayerIndex.Two))
                return true;

            if (IsAnyButtonPressed(PlayerIndex.Three))
                return true;

            if (IsAnyButtonPressed(PlayerIndex.Four))
                return true;

            return false;
        }

        /// <summary>
        /// Returns the lowest slot with a held button, or PlayerIndex.One when none is held. The
        /// result alone cannot separate "pad One pressed" from "nothing pressed", so pair it with
        /// IsAnyButtonAtAnyGamePadPressed.
        /// </summary>
        public static PlayerIndex GetNextXBOXGamepad()
        {
            if (IsAnyButtonPressed(PlayerIndex.One))
                return PlayerIndex.One;

            if (IsAnyButtonPressed(PlayerIndex.Two))
                return PlayerIndex.Two;

            if (IsAnyButtonPressed(PlayerIndex.Three))
                return PlayerIndex.Three;

            if (IsAnyButtonPressed(PlayerIndex.Four))
                return PlayerIndex.Four;

            return PlayerIndex.One;
        }
    }
}

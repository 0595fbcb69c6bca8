// Stands in for Nuclex.Input, which no registry serves. Only what PCGamePad calls; the pads hand
// on to MonoGame's Joystick and GamePad.
using Nuclex.Input.Devices;

namespace Nuclex.Input
{
    /// <summary> Slots Five to Eight are joysticks 0 to 3. </summary>
    public enum ExtendedPlayerIndex
    {
        Five = 4,
        Six = 5,
        Seven = 6,
        Eight = 7
    }

    public class InputManager
    {
        public JoystickGamePad GetGamePad(ExtendedPlayerIndex index)
        {
            return new JoystickGamePad((int)index - (int)ExtendedPlayerIndex.Five);
        }
    }
}

// Stands in for Nuclex.Input's gamepad device, which no registry serves. Only what PCGamePad
// calls, handed on to MonoGame's Joystick and GamePad.
using Microsoft.Xna.Framework.Input;

namespace Nuclex.Input.Devices
{
    public class JoystickGamePad
    {
        private readonly int joystick;

        public JoystickGamePad(int joystick)
        {
            this.joystick = joystick;
        }

        public bool IsAttached
        {
            get { return Joystick.GetCapabilities(joystick).IsConnected; }
        }

        public string Name
        {
            get { return Joystick.GetCapabilities(joystick).DisplayName; }
        }

        public GamePadState GetState()
        {
            return GamePad.GetState(joystick);
        }

        public ExtendedGamePadState GetExtendedState()
        {
            return new ExtendedGamePadState(Joystick.GetState(joystick));
        }
    }

    public class ExtendedGamePadState
    {
        private readonly JoystickState state;

        public ExtendedGamePadState(JoystickState state)
        {
            this.state = state;
        }

        /// <summary> Released past the last button. </summary>
        public ButtonState GetButton(int button)
        {
            ButtonState[] buttons = state.Buttons;
            return buttons != null && button < buttons.Length ? buttons[button] : ButtonState.Released;
        }

        /// <summary> The first hat in hundredths of a degree clockwise from up, -1 centred or none. </summary>
        public int Pov1
        {
            get
            {
                if (state.Hats == null || state.Hats.Length == 0)
                    return -1;
                JoystickHat hat = state.Hats[0];
                int x = (hat.Right == ButtonState.Pressed ? 1 : 0) - (hat.Left == ButtonState.Pressed ? 1 : 0);
                int y = (hat.Up == ButtonState.Pressed ? 1 : 0) - (hat.Down == ButtonState.Pressed ? 1 : 0);
                if (x == 0 && y == 0)
                    return -1;
                int angle = (int)System.Math.Round(System.Math.Atan2(x, y) * 18000 / System.Math.PI);
                return (angle + 36000) % 36000;
            }
        }
    }
}

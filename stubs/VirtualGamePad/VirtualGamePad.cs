// Stands in for a gamepad, a device these machines lack: a virtual game controller attached in
// SDL2, the library MonoGame loaded, so that MonoGame's Joystick and GamePad see it as a pad.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace VirtualGamePads
{
    /// <summary>
    /// 15 buttons in SDL's game controller order (A 0, B 1, X 2, Y 3, Back 4, ..., LeftShoulder 9,
    /// RightShoulder 10), 6 axes (left X 0, left Y 1, right X 2, right Y 3) and one hat.
    /// </summary>
    public sealed class VirtualGamePad : IDisposable
    {
        private const string Sdl = "SDL2";
        public const byte HatUp = 1, HatRight = 2, HatDown = 4, HatLeft = 8;

        private readonly int index;
        private readonly IntPtr joystick;

        static VirtualGamePad()
        {
            string native = Path.Combine(AppContext.BaseDirectory, "runtimes",
                "linux-" + RuntimeInformation.ProcessArchitecture.ToString().ToLowerInvariant(), "native", "libSDL2-2.0.so.0");
            NativeLibrary.SetDllImportResolver(typeof(VirtualGamePad).Assembly,
                (name, assembly, path) => name == Sdl ? NativeLibrary.Load(native) : IntPtr.Zero);
        }

        public VirtualGamePad()
        {
            index = SDL_JoystickAttachVirtual(1, 6, 15, 1);
            if (index < 0)
                throw new InvalidOperationException("SDL could not attach a virtual joystick.");
            joystick = SDL_JoystickOpen(index);
        }

        public void SetButton(int button, bool pressed)
        {
            SDL_JoystickSetVirtualButton(joystick, button, (byte)(pressed ? 1 : 0));
        }

        public void SetAxis(int axis, short value)
        {
            SDL_JoystickSetVirtualAxis(joystick, axis, value);
        }

        public void SetHat(byte value)
        {
            SDL_JoystickSetVirtualHat(joystick, 0, value);
        }

        /// <summary> Detaches by device index: dispose pads in the reverse order of attaching. </summary>
        public void Dispose()
        {
            SDL_JoystickClose(joystick);
            SDL_JoystickDetachVirtual(index);
        }

        [DllImport(Sdl)] private static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(Sdl)] private static extern int SDL_JoystickDetachVirtual(int deviceIndex);
        [DllImport(Sdl)] private static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(Sdl)] private static extern void SDL_JoystickClose(IntPtr joystick);
        [DllImport(Sdl)] private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(Sdl)] private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport(Sdl)] private static extern int SDL_JoystickSetVirtualHat(IntPtr joystick, int hat, byte value);
    }
}

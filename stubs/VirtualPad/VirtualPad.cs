// Stand-in for the Xbox 360 pad, a device these machines lack: two keyboard-driven virtual pads.
// Each is an SDL2 virtual joystick with a game controller mapping, made in the SDL2 library that
// MonoGame DesktopGL has loaded, so MonoGame opens it as a pad and GamePad.GetState(PlayerIndex.One)
// and GamePad.GetState(PlayerIndex.Two) read it (when no real pad came first). As a game component
// it sets the pads' buttons, sticks and triggers from the keyboard on every update; SDL hands them
// to MonoGame at the next frame's event poll.
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ThirtySevenDaysToDie
{
    public unsafe class VirtualPad : GameComponent
    {
        const int SDL_JOYSTICK_TYPE_GAMECONTROLLER = 1;

        // Buttons and axes in SDL's game controller order, so button b and axis a of the virtual
        // joystick are the controller's button b and axis a. SDL reads a pair only up to a comma, so
        // the last one ends with one too.
        const string Mapping = "Keyboard pad,a:b0,b:b1,x:b2,y:b3,back:b4,guide:b5,start:b6," +
            "leftstick:b7,rightstick:b8,leftshoulder:b9,rightshoulder:b10,dpup:b11,dpdown:b12," +
            "dpleft:b13,dpright:b14,leftx:a0,lefty:a1,rightx:a2,righty:a3,lefttrigger:a4,righttrigger:a5,";

        // For each pad, the keys of each button in the order above: A, B, X, Y, Back, Guide, Start,
        // left stick, right stick, left shoulder, right shoulder, d-pad up, down, left, right.
        static readonly Keys[][][] ButtonKeys = new Keys[][][]
        {
            new Keys[][]
            {
                new Keys[] { Keys.Space, Keys.Enter }, new Keys[] { Keys.Escape, Keys.Back },
                new Keys[] { Keys.F }, new Keys[] { Keys.R }, new Keys[] { Keys.OemTilde }, new Keys[0],
                new Keys[] { Keys.Tab }, new Keys[0], new Keys[0], new Keys[] { Keys.Q }, new Keys[] { Keys.E },
                new Keys[] { Keys.D1 }, new Keys[] { Keys.D2 }, new Keys[] { Keys.D3 }, new Keys[] { Keys.D4 }
            },
            new Keys[][]
            {
                new Keys[] { Keys.N }, new Keys[] { Keys.M },
                new Keys[] { Keys.H }, new Keys[] { Keys.Y }, new Keys[] { Keys.OemSemicolon }, new Keys[0],
                new Keys[] { Keys.P }, new Keys[0], new Keys[0], new Keys[] { Keys.U }, new Keys[] { Keys.O },
                new Keys[] { Keys.D7 }, new Keys[] { Keys.D8 }, new Keys[] { Keys.D9 }, new Keys[] { Keys.D0 }
            }
        };

        // For each pad, the axes in the order above: each stick axis is driven by a key to its
        // negative end (left, up) and one to its positive end (right, down); a trigger by one key.
        static readonly Keys[][][] AxisKeys = new Keys[][][]
        {
            new Keys[][]
            {
                new Keys[] { Keys.A, Keys.D }, new Keys[] { Keys.W, Keys.S },
                new Keys[] { Keys.Left, Keys.Right }, new Keys[] { Keys.Up, Keys.Down },
                new Keys[] { Keys.Z }, new Keys[] { Keys.C }
            },
            new Keys[][]
            {
                new Keys[] { Keys.J, Keys.L }, new Keys[] { Keys.I, Keys.K },
                new Keys[] { Keys.Delete, Keys.PageDown }, new Keys[] { Keys.Home, Keys.End },
                new Keys[] { Keys.OemComma }, new Keys[] { Keys.OemPeriod }
            }
        };

        static delegate* unmanaged[Cdecl]<IntPtr, int, short, int> SetVirtualAxis;
        static delegate* unmanaged[Cdecl]<IntPtr, int, byte, int> SetVirtualButton;

        IntPtr[] joysticks_ = new IntPtr[2];

        /// <summary>
        /// Attaches both pads; call after the game's constructor has started SDL, before Run.
        /// </summary>
        public VirtualPad(Game game)
            : base(game)
        {
            string name = OperatingSystem.IsWindows() ? "SDL2.dll" :
                OperatingSystem.IsMacOS() ? "libSDL2-2.0.0.dylib" : "libSDL2-2.0.so.0";
            IntPtr sdl = NativeLibrary.Load(name, typeof(Game).Assembly, null);
            var attachVirtual = (delegate* unmanaged[Cdecl]<int, int, int, int, int>)NativeLibrary.GetExport(sdl, "SDL_JoystickAttachVirtual");
            var getDeviceGuid = (delegate* unmanaged[Cdecl]<int, JoystickGuid>)NativeLibrary.GetExport(sdl, "SDL_JoystickGetDeviceGUID");
            var addMapping = (delegate* unmanaged[Cdecl]<IntPtr, int>)NativeLibrary.GetExport(sdl, "SDL_GameControllerAddMapping");
            var open = (delegate* unmanaged[Cdecl]<int, IntPtr>)NativeLibrary.GetExport(sdl, "SDL_JoystickOpen");
            SetVirtualAxis = (delegate* unmanaged[Cdecl]<IntPtr, int, short, int>)NativeLibrary.GetExport(sdl, "SDL_JoystickSetVirtualAxis");
            SetVirtualButton = (delegate* unmanaged[Cdecl]<IntPtr, int, byte, int>)NativeLibrary.GetExport(sdl, "SDL_JoystickSetVirtualButton");

            for (int p = 0; p < joysticks_.Length; p++)
            {
                int device = attachVirtual(SDL_JOYSTICK_TYPE_GAMECONTROLLER, 6, 15, 0);
                JoystickGuid guid = getDeviceGuid(device);
                string guidText = Convert.ToHexString(new ReadOnlySpan<byte>(guid.Data, 16)).ToLowerInvariant();
                IntPtr mapping = Marshal.StringToCoTaskMemUTF8(guidText + "," + Mapping);
                addMapping(mapping);
                Marshal.FreeCoTaskMem(mapping);
                joysticks_[p] = open(device);
            }
        }

        public override void Update(GameTime gameTime)
        {
            KeyboardState keyboard = Keyboard.GetState();
            for (int p = 0; p < joysticks_.Length; p++)
            {
                for (int b = 0; b < ButtonKeys[p].Length; b++)
                {
                    bool down = false;
                    foreach (Keys key in ButtonKeys[p][b])
                        down |= keyboard.IsKeyDown(key);
                    SetVirtualButton(joysticks_[p], b, down ? (byte)1 : (byte)0);
                }
                for (int a = 0; a < AxisKeys[p].Length; a++)
                {
                    Keys[] keys = AxisKeys[p][a];
                    short value;
                    if (keys.Length == 1)
                        // A trigger rests at the bottom of the axis, which reads as 0.
                        value = keyboard.IsKeyDown(keys[0]) ? short.MaxValue : short.MinValue;
                    else if (keyboard.IsKeyDown(keys[0]))
                        value = short.MinValue;
                    else if (keyboard.IsKeyDown(keys[1]))
                        value = short.MaxValue;
                    else
                        value = 0;
                    SetVirtualAxis(joysticks_[p], a, value);
                }
            }
            base.Update(gameTime);
        }

        // SDL_JoystickGUID: sixteen bytes, passed by value.
        struct JoystickGuid
        {
            public fixed byte Data[16];
        }
    }
}

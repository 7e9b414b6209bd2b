// Stand-in gamepad. These machines have no gamepad, so this .NET startup hook
// (DOTNET_STARTUP_HOOKS) attaches an SDL2 virtual game controller to the SDL library the game
// loaded, once SDL's game controller subsystem is up, and plays the timed pad states of the text
// script named by GAMEPAD_SCRIPT; then it lets the pad go. Script lines are
// "<seconds> <state>": the state holds until the next line; it is made of lx= ly= rx= ry=
// (sticks, -1 to 1, up is +y), lt= rt= (triggers, 0 to 1) and the names of the buttons held
// (a b x y back lb rb). '#' starts a comment. The game's code is not changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using GamePadHook;

internal class StartupHook
{
  public static void Initialize()
  {
    string script = Environment.GetEnvironmentVariable("GAMEPAD_SCRIPT");
    if (script == null)
      return;
    string[] lines = File.ReadAllLines(script);
    new Thread(() => VirtualPad.Play(lines)) { IsBackground = true }.Start();
  }
}

namespace GamePadHook
{
  /// <summary>
  /// One SDL2 virtual game controller, driven by pad states.
  /// </summary>
  public static unsafe class VirtualPad
  {
    const uint SDL_INIT_GAMECONTROLLER = 0x2000;
    const int SDL_JOYSTICK_TYPE_GAMECONTROLLER = 1;
    static readonly string[] Buttons = { "a", "b", "x", "y", "back", "guide", "start", "ls", "rs", "lb", "rb" };
    const string Mapping = "Virtual Pad,a:b0,b:b1,x:b2,y:b3,back:b4,guide:b5,start:b6,leftstick:b7," +
      "rightstick:b8,leftshoulder:b9,rightshoulder:b10,leftx:a0,lefty:a1,rightx:a2,righty:a3,lefttrigger:a4,righttrigger:a5,";

    static IntPtr s_joystick;
    static int s_device;
    static delegate* unmanaged<uint, uint> s_wasInit;
    static delegate* unmanaged<IntPtr, int, short, int> s_setAxis;
    static delegate* unmanaged<IntPtr, int, byte, int> s_setButton;

    /// <summary>
    /// Plays a script; waits for the game to start SDL's game controller subsystem first.
    /// </summary>
    public static void Play(string[] lines)
    {
      Load();
      while (s_wasInit(SDL_INIT_GAMECONTROLLER) == 0)
        Thread.Sleep(20);
      Attach();
      DateTime start = DateTime.UtcNow;
      foreach (string line in lines)
      {
        string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
          continue;
        double at = double.Parse(words[0], CultureInfo.InvariantCulture);
        while ((DateTime.UtcNow - start).TotalSeconds < at)
          Thread.Sleep(5);
        Set(string.Join(' ', words, 1, words.Length - 1));
      }
      Detach();
    }

    /// <summary>
    /// Attaches the pad, with its mapping, to the SDL that the game runs.
    /// </summary>
    public static void Attach()
    {
      IntPtr lib = Load();
      var attach = (delegate* unmanaged<int, int, int, int, int>)NativeLibrary.GetExport(lib, "SDL_JoystickAttachVirtual");
      var getGuid = (delegate* unmanaged<int, Guid>)NativeLibrary.GetExport(lib, "SDL_JoystickGetDeviceGUID");
      var guidString = (delegate* unmanaged<Guid, byte*, int, void>)NativeLibrary.GetExport(lib, "SDL_JoystickGetGUIDString");
      var addMapping = (delegate* unmanaged<byte*, int>)NativeLibrary.GetExport(lib, "SDL_GameControllerAddMapping");
      var open = (delegate* unmanaged<int, IntPtr>)NativeLibrary.GetExport(lib, "SDL_JoystickOpen");

      s_device = attach(SDL_JOYSTICK_TYPE_GAMECONTROLLER, 6, Buttons.Length, 0);
      byte* guid = stackalloc byte[33];
      guidString(getGuid(s_device), guid, 33);
      byte[] mapping = System.Text.Encoding.ASCII.GetBytes(Marshal.PtrToStringAnsi((IntPtr)guid) + "," + Mapping + "\0");
      fixed (byte* p = mapping)
        addMapping(p);
      // Values are only taken while the virtual joystick is open.
      s_joystick = open(s_device);
      Set("");
    }

    /// <summary>
    /// Sets the whole pad state, in the script's words; what is not named is at rest.
    /// </summary>
    public static void Set(string state)
    {
      float[] axes = new float[6];
      bool[] buttons = new bool[Buttons.Length];
      foreach (string word in state.Split(' ', StringSplitOptions.RemoveEmptyEntries))
      {
        string[] kv = word.Split('=');
        if (kv.Length == 1)
          buttons[Array.IndexOf(Buttons, kv[0])] = true;
        else
          axes[Array.IndexOf(new[] { "lx", "ly", "rx", "ry", "lt", "rt" }, kv[0])] = float.Parse(kv[1], CultureInfo.InvariantCulture);
      }
      for (int i = 0; i < 6; i++)
      {
        // SDL's stick y grows downwards; a trigger rests at -32768.
        float v = i < 4 ? (i % 2 == 1 ? -axes[i] : axes[i]) : axes[i] * 2 - 1;
        s_setAxis(s_joystick, i, (short)Math.Clamp(v * 32767, -32768, 32767));
      }
      for (int i = 0; i < buttons.Length; i++)
        s_setButton(s_joystick, i, (byte)(buttons[i] ? 1 : 0));
    }

    /// <summary>
    /// Lets the pad go: the game sees it disconnected.
    /// </summary>
    public static void Detach()
    {
      IntPtr lib = Load();
      ((delegate* unmanaged<IntPtr, void>)NativeLibrary.GetExport(lib, "SDL_JoystickClose"))(s_joystick);
      ((delegate* unmanaged<int, int>)NativeLibrary.GetExport(lib, "SDL_JoystickDetachVirtual"))(s_device);
    }

    /// <summary>
    /// Loads SDL from where MonoGame loads it, so both drive the same library instance.
    /// </summary>
    static IntPtr Load()
    {
      string name = "libSDL2-2.0.so.0";
      string rid = "linux-" + RuntimeInformation.ProcessArchitecture.ToString().ToLowerInvariant();
      IntPtr lib;
      if (!NativeLibrary.TryLoad(Path.Combine(AppContext.BaseDirectory, "runtimes", rid, "native", name), out lib) &&
          !NativeLibrary.TryLoad(Path.Combine(AppContext.BaseDirectory, name), out lib))
        lib = NativeLibrary.Load(name);
      s_wasInit = (delegate* unmanaged<uint, uint>)NativeLibrary.GetExport(lib, "SDL_WasInit");
      s_setAxis = (delegate* unmanaged<IntPtr, int, short, int>)NativeLibrary.GetExport(lib, "SDL_JoystickSetVirtualAxis");
      s_setButton = (delegate* unmanaged<IntPtr, int, byte, int>)NativeLibrary.GetExport(lib, "SDL_JoystickSetVirtualButton");
      return lib;
    }
  }
}

// Stand-in for Unity's Application, Time, Debug, Screen, SystemInfo, Input and Handheld (engine not on this machine).
using System;
using System.IO;
using System.Runtime.InteropServices;
namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WP8Player = 20 }
	public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23, Russian = 30, Unknown = 42 }
	public enum ScreenOrientation { Unknown = 0, LandscapeLeft = 3, LandscapeRight = 4 }
	public enum AndroidActivityIndicatorStyle { Large = 0, Small = 2 }
	public enum KeyCode { None = 0, E = 101, R = 114, T = 116, W = 119 }

	public static class Application
	{
		public static RuntimePlatform platform { get { return EngineHost.Platform; } }
		public static SystemLanguage systemLanguage { get { return EngineHost.Language; } }
		public static string temporaryCachePath { get { return Folder("cache"); } }
		public static string dataPath { get { return Folder("data"); } }
		public static string streamingAssetsPath { get { return Folder("streaming"); } }
		public static void Quit() { EngineHost.QuitRequested = true; }

		static string Folder(string n)
		{
			string p = Path.Combine(EngineHost.DataFolder, n);
			Directory.CreateDirectory(p);
			return p;
		}
	}

	public static class Time
	{
		public static float time { get { return (float)EngineHost.sTime; } }
		public static float deltaTime { get { return EngineHost.FrameStep; } }
	}

	public static class Debug
	{
		static readonly bool sQuiet = Environment.GetEnvironmentVariable("ZENMENIA_QUIET") == "1";
		public static void LogWarning(object message) { if (!sQuiet) Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class Screen
	{
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
		public static float dpi { get { return 132f; } }
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
	}

	public struct Touch
	{
		public int fingerId;
	}

	// Pointer state comes from the host's taps, drags and pinches: two fingers, the first of which is the mouse; there is no keyboard.
	public static class Input
	{
		public static bool multiTouchEnabled = true;
		// Where each finger is, whether it is down, and how often it has come down (a tap may come down and lift between two frames).
		internal static readonly Vector3[] sFinger = new Vector3[2];
		internal static readonly bool[] sDown = new bool[2];
		internal static readonly int[] sPresses = new int[2];
		static int sDownFrame = -1;
		public static Vector3 mousePosition { get { return sFinger[0]; } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && sDownFrame == EngineHost.sFrame; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static Touch GetTouch(int index) { return new Touch { fingerId = index }; }

		// Moves a finger; a press of the first shows as GetMouseButtonDown in the frame that runs next (or the current one). Without
		// multi-touch only the first finger counts.
		internal static void SetPointer(Vector3 position, bool down) { SetFinger(0, position, down); }
		internal static void SetFinger(int finger, Vector3 position, bool down)
		{
			if (finger > 0 && !multiTouchEnabled) return;
			sFinger[finger] = position;
			if (down && !sDown[finger]) { sPresses[finger]++; if (finger == 0) sDownFrame = EngineHost.sFrame; }
			sDown[finger] = down;
		}
		internal static void Clear() { Array.Clear(sFinger, 0, 2); Array.Clear(sDown, 0, 2); sDownFrame = -1; multiTouchEnabled = true; }
	}

	public static class Handheld
	{
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}
}

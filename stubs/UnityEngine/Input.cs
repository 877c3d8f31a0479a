// Stand-in for the Unity engine's UnityEngine.Input, KeyCode and Touch. There is no input device: no key is pressed and no
// finger touches the screen.
using System;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Escape = 27, Space = 32, C = 99, M = 109, N = 110, V = 118,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, LeftShift = 304, LeftControl = 306, Joystick1Button0 = 350,
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public static class Input
    {
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => false;
    }
}

namespace UnityEngine
{
	// The system clipboard of the player: a plain text kept in memory.
	public static class GUIUtility
	{
		public static string systemCopyBuffer { get; set; } = "";
	}
}

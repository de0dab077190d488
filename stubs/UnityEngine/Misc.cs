// Stand-in for the Unity engine (Debug, Gizmos, GUILayout, attributes, KeyCode, Touch, yield instructions): not the real library.
using System;

namespace UnityEngine
{
    /// <summary>Writes to the console: "text", "Warning: text", "Error: text".</summary>
    public static class Debug
    {
        /// <summary>Raised for every message with its type ("Log", "Warning" or "Error") and text.</summary>
        public static event Action<string, string> Logged;

        public static void Log(object message) => Write("Log", "", message);
        public static void LogWarning(object message) => Write("Warning", "Warning: ", message);
        public static void LogError(object message) => Write("Error", "Error: ", message);

        static void Write(string type, string prefix, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine(prefix + text);
            Logged?.Invoke(type, text);
        }
    }

    /// <summary>Editor drawing: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public sealed class GUILayoutOption { internal GUILayoutOption() { } }

    /// <summary>Immediate-mode layout: nothing is drawn.</summary>
    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    /// <summary>One finger on the screen; the engine's input fills it.</summary>
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class YieldInstruction { }

    /// <summary>Suspends a coroutine for the given seconds of scaled game time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Resumes a coroutine at the end of the current frame.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>What StartCoroutine returns.</summary>
    public class Coroutine : YieldInstruction
    {
        internal Coroutine() { }
    }
}

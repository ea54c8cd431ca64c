// Stand-in for Unity's value types and static services (time, input, application, logging).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float k) { return new Vector3(a.x * k, a.y * k, a.z * k); }
        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

        /// <summary>
        /// A zero-length vector makes the division give NaN here, where Unity returns 0.
        /// </summary>
        public static float Angle(Vector3 a, Vector3 b)
        {
            double cos = (a.x * b.x + a.y * b.y + a.z * b.z) / (a.magnitude * b.magnitude);
            return (float)(Math.Acos(Math.Max(-1, Math.Min(1, cos))) * 180 / Math.PI);
        }

        public static Vector3 MoveTowards(Vector3 from, Vector3 to, float maxDistance)
        {
            float d = Distance(from, to);
            return d <= maxDistance || d == 0 ? to : from + (to - from) * (maxDistance / d);
        }
    }

    /// <summary>Kept as Euler angles: the game only sets and compares whole turns.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity { get { return new Quaternion(); } }
        public static Quaternion Euler(Vector3 angles) { return new Quaternion { eulerAngles = angles }; }
        public static Quaternion AngleAxis(float angle, Vector3 axis) { return Euler(axis * angle); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }
        public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
        public static bool operator !=(Color x, Color y) { return !(x == y); }

        public static bool TryParseHexString(string hex, out Color color)
        {
            color = white;
            if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.HexNumber, null, out uint v)) return false;
            color = new Color((v >> 24) / 255f, ((v >> 16) & 255) / 255f, ((v >> 8) & 255) / 255f, (v & 255) / 255f);
            return true;
        }
    }

    public static class Mathf
    {
        public static float Ceil(float f) { return (float)Math.Ceiling(f); }
    }

    public static class Time
    {
        internal static double now;
        /// <summary>Simulated: every frame is one fixed step.</summary>
        public static float deltaTime { get { return 0.02f; } }
        public static float time { get { return (float)now; } }
    }

    public enum RuntimePlatform { Android }
    public enum KeyCode { Escape }

    public static class Application
    {
        public static int targetFrameRate;
        public static bool runInBackground;
        /// <summary>
        /// Always Android in this stub, whatever machine runs it, unlike Unity, which reports the
        /// real platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        /// <summary>
        /// Only stores the name in Engine.pendingLevel, where Unity's LoadLevel loads the scene
        /// itself.
        /// </summary>
        public static void LoadLevel(string name) { Engine.pendingLevel = name; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }
    public static class Screen { public static int sleepTimeout; }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        /// <summary>The host presses a key for the next frame.</summary>
        public static void Press(KeyCode key) { keys.Add(key); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class SystemInfo
    {
        /// <summary>This machine's identity, stable between starts.</summary>
        public static string deviceUniqueIdentifier
        {
            get { return Math.Abs(Environment.MachineName.Aggregate(17, (h, c) => h * 31 + c)).ToString("x8"); }
        }
    }

    /// <summary>Kept in a file in the working folder, so a later start finds what an earlier one saved.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> Read()
        {
            if (!File.Exists(StubFiles.PlayerPrefs)) return new Dictionary<string, JsonElement>();
            return JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(StubFiles.PlayerPrefs));
        }

        /// <summary>
        /// Each Set rereads and rewrites the whole file at once, while Unity keeps changes in
        /// memory until PlayerPrefs.Save or quitting.
        /// </summary>
        private static void Write(string key, object value)
        {
            var all = Read();
            all[key] = JsonSerializer.SerializeToElement(value);
            File.WriteAllText(StubFiles.PlayerPrefs, JsonSerializer.Serialize(all));
        }

        public static int GetInt(string key, int defaultValue) { return Read().TryGetValue(key, out var v) ? v.GetInt32() : defaultValue; }
        public static float GetFloat(string key, float defaultValue) { return Read().TryGetValue(key, out var v) ? v.GetSingle() : defaultValue; }
        public static void SetInt(string key, int value) { Write(key, value); }
        public static void SetFloat(string key, float value) { Write(key, value); }
    }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Only sets a flag: no sound plays, and isPlaying stays true until Stop, where in Unity it
        /// turns false when a non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}

/// <summary>The names of the files in which the stand-ins keep what a phone would keep.</summary>
public static class StubFiles
{
    public static string PlayerPrefs = "playerprefs.json";
    public static string ParseStore = "parse-store.json";
}

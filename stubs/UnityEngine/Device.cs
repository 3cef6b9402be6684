// Stand-in for the device and player services of Unity: Screen, Input, Application, Time,
// PlayerPrefs (kept in PlayerPrefs.json in persistentDataPath, read back on a later start), Debug
// (writes to standard output), the yield instructions and the script attributes. The host sets
// the device's values.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, ChineseSimplified, ChineseTraditional,
        Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian,
        Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese,
        Romanian, Russian, Serbian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;

        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static float dpi { get; internal set; } = 96;
        public static int sleepTimeout;
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
    }

    public static class Input
    {
        internal static bool mouseHeld, mouseWasHeld;
        public static Vector3 mousePosition { get; internal set; }
        public static DeviceOrientation deviceOrientation { get; internal set; } = DeviceOrientation.LandscapeLeft;

        /// <summary>
        /// Only button 0 is tracked here, and any other button always gives false. Unity also
        /// reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseHeld && !mouseWasHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !mouseHeld && mouseWasHeld;
    }

    public static class Application
    {
        /// <summary>
        /// These are plain fields set by the host. In Unity, persistentDataPath and systemLanguage
        /// are read-only and come from the device.
        /// </summary>
        public static string persistentDataPath = ".";
        public static string streamingAssetsPath = "StreamingAssets";
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static int targetFrameRate = -1;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime => Player.frameTime;
        /// <summary>
        /// This stub returns the same value as time. In Unity, realtimeSinceStartup counts real
        /// seconds, apart from scaled game time.
        /// </summary>
        public static float realtimeSinceStartup => time;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> prefs;

        static string FilePath => System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        /// <summary>The values, read back from the device's file on the first use after a start.</summary>
        static Dictionary<string, JsonElement> Prefs => prefs ??= System.IO.File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();

        /// <summary>A start of the app: the values are read from the device again on their next use.</summary>
        internal static void Forget() => prefs = null;

        /// <summary>
        /// Every set writes the whole file at once. Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        static void Set(string key, object value)
        {
            Prefs[key] = JsonSerializer.SerializeToElement(value);
            System.IO.Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
        }

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static int GetInt(string key) => Prefs.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : 0;
        public static string GetString(string key) => Prefs.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : "";
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
    }

    public static class Debug
    {
        static void Write(string kind, object message)
        {
            string line = kind + message;
            Player.log.Add(line);
            Console.WriteLine(line);
        }

        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }
}

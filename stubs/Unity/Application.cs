// Stand-in for Unity's Application, Screen, Display, QualitySettings and SystemInfo: the phone the game runs on (always Android, the store build).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static bool runInBackground { get; set; }

        /// <summary>-1 until the game sets it: the platform's own rate.</summary>
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Set by the host: the phone's language.</summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SA2");

        /// <summary>Set by the host: where the app keeps its files; it always exists, as on the phone.</summary>
        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(dataPath).FullName; }
            set { dataPath = value; }
        }

        /// <summary>Set by the host: where the shipped data lies (the build copies src/Data there).</summary>
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Data");

        /// <summary>Every address the game asked the phone to open, and whether it asked to quit.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool HasQuit { get; private set; }

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
        }

        public static void Quit()
        {
            HasQuit = true;
        }

        internal static void Reset()
        {
            OpenedUrls.Clear();
            HasQuit = false;
            systemLanguage = SystemLanguage.English;
            targetFrameRate = -1;
            Screen.SetResolution(Display.main.systemWidth, Display.main.systemHeight, true);
            QualitySettings.masterTextureLimit = 0;
        }
    }

    /// <summary>The size the game renders at, the display's own until the game sets another.</summary>
    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static int sleepTimeout { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public class Display
    {
        public static Display main = new Display();
        public int systemWidth { get { return 1280; } }
        public int systemHeight { get { return 720; } }
    }

    public static class QualitySettings
    {
        /// <summary>How many of the largest mip levels textures skip: 0 full size, 1 half.</summary>
        public static int masterTextureLimit { get; set; }
    }

    public static class SystemInfo
    {
        public static int graphicsShaderLevel { get { return 45; } }
        public static int graphicsMemorySize { get { return 1024; } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
    }
}

// Stand-in for the Unity engine (not the real engine): Time, Random, Application, Screen, Cursor, Debug and Resources.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>Moved on by EngineHost.Frame(); scaled time stands still while timeScale is 0.</summary>
    public static class Time
    {
        internal static double exactTime;

        public static float time => (float)exactTime;
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Tick(float seconds)
        {
            frameCount++;
            deltaTime = seconds * timeScale;
            exactTime += deltaTime;
        }

        internal static void Clear()
        {
            exactTime = 0;
            deltaTime = 0;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed) => random = new System.Random(seed);
        public static float value => (float)random.NextDouble();
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive > minInclusive ? random.Next(minInclusive, maxExclusive) : minInclusive;
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Application
    {
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "persistentData");

        /// <summary>Records the request (EngineHost.QuitRequested) and sends OnApplicationQuit.</summary>
        public static void Quit()
        {
            EngineHost.QuitRequested = true;
            EngineHost.Quit();
        }
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    /// <summary>Writes to standard error.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }

    public static class Resources
    {
        /// <summary>
        /// The file under EngineHost.ResourcesFolder with that extension-less path (.json/.txt: TextAsset, .png/.jpg: blank Sprite, .wav/.ogg/.mp3: blank AudioClip);
        /// a file is loaded once. Null when nothing of type T is there.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (EngineHost.ResourcesFolder == null) return null;
            foreach (var ext in new[] { ".json", ".txt", ".png", ".jpg", ".wav", ".ogg", ".mp3" })
            {
                if (EngineHost.resources.TryGetValue(path + ext, out var asset) && asset is T cached) return cached;
                var file = Path.Combine(EngineHost.ResourcesFolder, path + ext);
                if (!File.Exists(file)) continue;
                Object loaded = ext == ".json" || ext == ".txt" ? new TextAsset(File.ReadAllText(file))
                    : ext == ".png" || ext == ".jpg" ? new Sprite() : (Object)new AudioClip();
                loaded.name = Path.GetFileName(path);
                EngineHost.resources[path + ext] = loaded;
                if (loaded is T found) return found;
            }
            return null;
        }
    }
}

// Stand-in for the game engine's Application, Screen and SystemInfo (UnityEngine): the phone the game runs on.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsEditor,
        WindowsPlayer,
        LinuxPlayer,
        IPhonePlatform,
        Android
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        public static bool isMobilePlatform
        {
            get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlatform; }
        }

        public static string version
        {
            // Fixed here; Unity returns the version set in the player settings.
            get { return "1.0"; }
        }

        public static void Quit()
        {
            EngineHost.Print("quit");
            EngineHost.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            EngineHost.Print("open url: " + url);
        }

        public static void LoadLevel(int index)
        {
            EngineHost.RequestScene(index);
        }

        public static void LoadLevel(string name)
        {
            EngineHost.RequestScene(name);
        }

        internal static void Reset()
        {
            platform = RuntimePlatform.Android;
        }
    }

    public static class Screen
    {
        public static int width
        {
            // Always 1920 by 1080 here, whereas Unity reports the device's real screen size.
            get { return 1920; }
        }

        public static int height
        {
            get { return 1080; }
        }
    }

    public static class SystemInfo
    {
        // Made once per data folder and kept in a file there.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = Path.Combine(EngineHost.DataFolder, "device-id.txt");
                if (!File.Exists(path))
                {
                    File.WriteAllText(path, Guid.NewGuid().ToString("N"));
                }
                return File.ReadAllText(path).Trim();
            }
        }
    }
}

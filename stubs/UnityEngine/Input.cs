// Stand-in for the Unity engine (not the real engine): Input, fed by EngineHost.PressKey, and KeyCode.
namespace UnityEngine
{
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => EngineHost.keys.Contains(key);
        public static Vector3 mousePosition => default;
    }

    public enum KeyCode
    {
        None = 0, Return = 13, Escape = 27, Space = 32,
        BackQuote = 96,
        A = 97, D = 100,
        UpArrow = 273, RightArrow = 275, LeftArrow,
    }
}

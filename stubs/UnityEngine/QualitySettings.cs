// Plain stand-in of the Unity engine's QualitySettings: keeps the values set (anti-aliasing samples
// and vertical sync count), for the current run only, as the engine does.
namespace UnityEngine
{
    public static class QualitySettings
    {
        /// <summary>Multisample count: 0 (off), 2, 4 or 8.</summary>
        public static int antiAliasing { get; set; }

        /// <summary>Vertical blanks to wait per frame: 0 (off), 1 or 2.</summary>
        public static int vSyncCount { get; set; } = 1;
    }
}

// Stand-in for Android's Android.Content (Context) and Android.Content.PM (manifest enums):
// Android cannot be built here. Context hands out the device services the game asks for.
using System;
using Android.OS;

namespace Android.Content
{
    public class Context
    {
        public const string VibratorService = "vibrator";

        public object GetSystemService(string name)
        {
            return name == VibratorService ? new Vibrator() : null;
        }
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode { Multiple, SingleTop, SingleTask, SingleInstance }

    public enum ScreenOrientation { Unspecified, Landscape, Portrait, User, UserLandscape, UserPortrait }

    [Flags]
    public enum ConfigChanges { Keyboard = 0x10, KeyboardHidden = 0x20, Orientation = 0x80, ScreenLayout = 0x100, ScreenSize = 0x400 }
}

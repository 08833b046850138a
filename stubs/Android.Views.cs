// Stand-in for Android's Android.Views (View, Window and the system UI flags): Android cannot be
// built here. The view stands for the game's surface and only keeps the flags it is given.
using System;

namespace Android.Views
{
    [Flags]
    public enum SystemUiFlags
    {
        Visible = 0, LowProfile = 1, HideNavigation = 2, Fullscreen = 4, LayoutStable = 256, ImmersiveSticky = 4096
    }

    /// <summary>Android's visibility value: the system UI flags it is made from.</summary>
    public struct StatusBarVisibility
    {
        public SystemUiFlags Flags;

        public static implicit operator StatusBarVisibility(SystemUiFlags flags)
        {
            return new StatusBarVisibility { Flags = flags };
        }
    }

    public class View
    {
        public StatusBarVisibility SystemUiVisibility { get; set; }
    }

    public class Window
    {
        public View DecorView { get; } = new View();
    }
}

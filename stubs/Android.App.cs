// Stand-in for Android's Android.App (Activity and its attribute): Android cannot be built here.
// Only the members Activity1 calls; the launcher plays Android's part and calls PerformCreate.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public bool Immersive { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity : Context
    {
        public Window Window { get; } = new Window();
        public bool Immersive { get; set; }
        public View ContentView { get; private set; }

        /// <summary>Android calls this when the activity starts; so does the launcher here.</summary>
        public void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public void SetContentView(View view)
        {
            ContentView = view;
        }
    }
}

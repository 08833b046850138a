/*
 * Android launcher activity: creates the game and takes the view it exposes as a service. It
 * switches the window to sticky immersive fullscreen, readies vibration and translated text, and
 * then starts the game loop.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using System;
using System.Diagnostics;
using Android.Views;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Java.Util;
using Microsoft.Xna.Framework.Input;


namespace MaskGame
{
    /// <summary>
    /// Listing orientation, screen size, keyboard and layout under ConfigurationChanges makes
    /// Android hand those changes to the running activity instead of recreating it, so rotating the
    /// device does not build a second Game1.
    /// </summary>
    [Activity(
Label = "Mask Up"
, MainLauncher = true
, Icon = "@drawable/icon"
, Theme = "@style/Theme.Splash"
, AlwaysRetainTaskState = true
, LaunchMode = LaunchMode.SingleInstance
, ScreenOrientation = ScreenOrientation.UserLandscape
, Immersive = true
, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenLayout
        )]
    public class Activity1 : Microsoft.Xna.Framework.AndroidGameActivity
    {
        protected override void OnCreate(Bundle bundle)
        {

            base.OnCreate(bundle);
            var g = new Game1();

            // The view is read from the game's services, so Game1 has to be constructed before the
            // window can be set up.
            var view = (View)g.Services.GetService(typeof(View));
            view.SystemUiVisibility = (StatusBarVisibility)SystemUiFlags.ImmersiveSticky;

            SystemUiFlags uiOptions =
SystemUiFlags.LowProfile
| SystemUiFlags.HideNavigation
| SystemUiFlags.ImmersiveSticky
| SystemUiFlags.Fullscreen
| SystemUiFlags.HideNavigation
| SystemUiFlags.LayoutStable;

            Window.DecorView.SystemUiVisibility = uiOptions;
            Immersive = true;

            SetContentView(view);

            VibrationManager.Initialize(this);

            // If the locale lookup throws, the exception is swallowed and Game_Language keeps
            // whatever value it already had.
            try
            {
                var language = Locale.GetDefault(Locale.Category.Display).GetDisplayLanguage(Locale.Default);
                Console.WriteLine($"THIS IS THE LOCALE : {language}");
                Translator.Game_Language = language;
            }
            catch
            {

            }

            // Runs after the language is assigned, so the dictionaries are built with the detected
            // language already set.
            Translator.InitDicts();

            g.Run();

        }
    }
}

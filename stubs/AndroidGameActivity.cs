// Stand-ins for MonoGame's Android backend, which cannot be built here: AndroidGameActivity, and
// the part of its Game that publishes the activity's View as a game service and gives the game
// the whole phone's screen; here a window as large as the display stands for that screen.
// Game1 derives from MaskGame.Game, which C# finds before Microsoft.Xna.Framework.Game.
using Android.App;
using Android.OS;
using Android.Views;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class AndroidGameActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
    }
}

namespace MaskGame
{
    public class Game : Microsoft.Xna.Framework.Game
    {
        public Game()
        {
            Services.AddService(typeof(View), new View());
        }

        protected override void Initialize()
        {
            var graphics = (GraphicsDeviceManager)Services.GetService(typeof(IGraphicsDeviceManager));
            DisplayMode display = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;
            graphics.PreferredBackBufferWidth = display.Width;
            graphics.PreferredBackBufferHeight = display.Height;
            graphics.IsFullScreen = false;
            graphics.ApplyChanges();
            base.Initialize();
        }
    }
}

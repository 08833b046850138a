// Stand-in for the phone's touch screen as MonoGame's Android backend reports it: DesktopGL gives
// the mouse to no touch panel, so here the mouse is the one finger. Game1 reads MaskGame.TouchPanel,
// which C# finds before Microsoft.Xna.Framework.Input.Touch.TouchPanel.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace MaskGame
{
    public static class TouchPanel
    {
        static bool wasPressed;

        /// <summary>
        /// A finger is Pressed on the frame it lands, Moved while it stays down and Released on the
        /// frame it lifts, at the mouse's place in the window.
        /// </summary>
        public static TouchCollection GetState()
        {
            MouseState mouse = Mouse.GetState();
            bool pressed = mouse.LeftButton == ButtonState.Pressed;
            bool down = wasPressed;
            wasPressed = pressed;
            if (!pressed && !down)
            {
                return new TouchCollection();
            }
            TouchLocationState state = !pressed ? TouchLocationState.Released : down ? TouchLocationState.Moved : TouchLocationState.Pressed;
            return new TouchCollection(new[] { new TouchLocation(0, state, new Vector2(mouse.X, mouse.Y)) });
        }
    }
}

// Stand-in for the phone's touch screen as MonoGame's Android backend reports it: DesktopGL gives
// the mouse to no touch panel, so here the mouse makes the fingers. The left button is a finger
// under the pointer; the right button is a second finger at the same height on the other half of
// the screen, so both buttons together hold both sides. Game1 reads MaskGame.TouchPanel, which C#
// finds before Microsoft.Xna.Framework.Input.Touch.TouchPanel.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace MaskGame
{
    public static class TouchPanel
    {
        static bool[] wasPressed = new bool[2];

        /// <summary>
        /// A finger is Pressed on the frame it lands, Moved while it stays down and Released on the
        /// frame it lifts.
        /// </summary>
        public static TouchCollection GetState()
        {
            MouseState mouse = Mouse.GetState();
            int width = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
            var touches = new List<TouchLocation>();
            Finger(touches, 0, mouse.LeftButton == ButtonState.Pressed, new Vector2(mouse.X, mouse.Y));
            Finger(touches, 1, mouse.RightButton == ButtonState.Pressed, new Vector2(width - mouse.X, mouse.Y));
            return new TouchCollection(touches.ToArray());
        }

        static void Finger(List<TouchLocation> touches, int id, bool pressed, Vector2 position)
        {
            bool down = wasPressed[id];
            wasPressed[id] = pressed;
            if (pressed || down)
            {
                TouchLocationState state = !pressed ? TouchLocationState.Released : down ? TouchLocationState.Moved : TouchLocationState.Pressed;
                touches.Add(new TouchLocation(id, state, position));
            }
        }
    }
}

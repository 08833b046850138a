/*
 * Furniture that draws a fixed text string in black at its world position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MaskGame
{
    public class TutorialText : Furniture
    {
        public static Sprite OsefSprite;
        string text;
        float scale;


        public TutorialText(string str, Vector2 Position) :base(OsefSprite,Position)
        {
            text = str;
            scale = 0.2f;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            
            // Converts world to screen by taking the offset from the camera's top-left and scaling
            // it by zoom; the 0.2 text scale is multiplied by the same zoom.
            Vector2 TruePos = (FeetPosition - Camera.TopLeftCameraPosition) * Camera.Zoom;

            spriteBatch.DrawString(ElnevoFont, text, TruePos, Color.Black, 0, new Vector2(0, 0), scale * Camera.Zoom, SpriteEffects.None, 0f);
        }

    }
}

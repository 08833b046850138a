/*
 * A line of black text drawn at 35% of the menu font's size, centered on screen point (640, 150).
 * Update only counts frames in frame_timer.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace MaskGame
{
    public class CustomNotification
    {

        string NotificationText;
        Vector2 Position;
        public int frame_timer;

        public CustomNotification(string NotificationText)
        {
            this.NotificationText = NotificationText;
            // Centering uses the measured size at the drawn scale: a 400 px wide string is offset
            // by 70, giving X 570.
            Position = new Vector2(640, 150) - Menu.ElnevoFont.MeasureString(NotificationText) * 0.5f * 0.35f;
        }
        
        public void Update (GameTime gameTime)
        {
            frame_timer++;   
        }

        public void Draw (SpriteBatch spriteBatch)
        {
            spriteBatch.DrawString(Menu.ElnevoFont, NotificationText, Position, Color.Black, 0f, Vector2.Zero, .35f, SpriteEffects.None, 0);
        }
    }
}

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MaskGame
{
    /// <summary>
    /// Sign standing at a room's entrance, showing the number of the room it announces.
    /// </summary>
    public class Panneau : Furniture
    {
        int number;

        public Panneau(Room.Theme theme, Vector2 FeetPosition, int number) : base(SignSprite(theme), FeetPosition)
        {
            this.number = number;
        }

        static Sprite SignSprite(Room.Theme theme)
        {
            switch (theme)
            {
                case Room.Theme.pipe:
                    return pano_pipe;
                case Room.Theme.lab:
                    return pano_lab;
                case Room.Theme.plant:
                    return pano_plant;
                case Room.Theme.car:
                    return pano_car;
                default:
                    return pano_1;
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);
            // The number is centred on the upper part of the sign, in the world like TutorialText.
            string text = number.ToString();
            float scale = 0.3f * Camera.Zoom;
            Vector2 centre = (FeetPosition - new Vector2(0, sprite.frameHeight * 0.7f) - Camera.TopLeftCameraPosition) * Camera.Zoom;
            spriteBatch.DrawString(ElnevoFont, text, centre - ElnevoFont.MeasureString(text) * 0.5f * scale, Color.Black, 0, Vector2.Zero, scale, SpriteEffects.None, 0f);
        }
    }
}

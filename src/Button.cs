/*
 * A touch button driven only by the first touch point, tc[0]. Holding inside it grows its sprite,
 * and releasing inside it plays a sound and reports a press. Update eases the sprite back toward
 * its resting scale.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using System;
using System.Linq;

namespace MaskGame
{
    public class Button
    {
        public Sprite button_sprite;
        public Vector2 Position;

        public Rectangle hitbox;

        float RegularScale;

        public bool IsPressed(GameTime gameTime, TouchCollection tc)
        {
            if (tc.Count == 0)
                return false;

            // Input.To720 converts the touch to the coordinate space the hitbox is laid out in.
            Vector2 position = Input.To720(tc[0].Position);

            if ((tc[0].State == TouchLocationState.Pressed || tc[0].State == TouchLocationState.Moved) && hitbox.Contains(position))
            {
                // Grows by 0.08 per frame until it reaches 1.2 times the resting scale; the last
                // step can overshoot that limit by up to 0.08.
                if (button_sprite.scale < RegularScale * 1.2f)
                    button_sprite.scale += 0.08f;
            }

            // A press counts only on release inside the hitbox, so sliding the finger off before
            // lifting cancels it.
            if (tc[0].State == TouchLocationState.Released && hitbox.Contains(position))
            {
                SoundEffectPlayer.Play(Menu.goutte_sound, 1f, 0f);
                return true;
            }

            return false;
        }
        public Button(Sprite button_sprite, Vector2 Position, float scale = 1f)
        {
            RegularScale = scale;
            this.button_sprite = new Sprite(button_sprite);
            // The hitbox uses Position as its top-left, while the stored Position is the center
            // used for drawing. A 100x50 frame at scale 2 placed at (10, 20) gives hitbox (10, 20,
            // 200, 100) and center (110, 70).
            hitbox = new Rectangle((int)Position.X, (int)Position.Y, (int)(RegularScale * button_sprite.frameWidth), (int)(RegularScale * button_sprite.frameHeight));
            this.Position = Position + 0.5f * RegularScale * new Vector2(button_sprite.frameWidth, button_sprite.frameHeight);
            this.button_sprite.scale = scale;
        }
        public virtual void Update(GameTime gameTime, TouchCollection tc)
        {
            // Shrinks by 0.08 x RegularScale per frame while the first touch is outside the
            // hitbox, or when there is no touch at all.
            if (button_sprite.scale > RegularScale)
            {
                if (tc.Count > 0)
                {
                    var position = Input.To720(tc[0].Position);
                    if (button_sprite.scale > RegularScale && !hitbox.Contains(position))
                    {
                        button_sprite.scale -= RegularScale * 0.08f;
                    }
                }

                else
                    button_sprite.scale -= RegularScale * 0.08f;
            }
        }
        public virtual void Draw(SpriteBatch spritebatch)
        {
            button_sprite.ScreenCenterDraw(spritebatch, Position);
        }
    }
}

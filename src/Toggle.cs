/*
 * Implements an on/off button that flips its value when the first touch is released over its
 * hitbox, and shows TrueSprite or FalseSprite to match that value.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using System;

namespace MaskGame
{
     public class Toggle : Button
    {
        bool value;
        Sprite TrueSprite;
        Sprite FalseSprite;

        /// <summary>
        /// value starts false, so the base button is given FalseSprite.
        /// </summary>
        public Toggle(Sprite TrueSprite, Sprite FalseSprite, Vector2 Position) : base(FalseSprite,Position) {
            
            this.TrueSprite = TrueSprite;
            this.FalseSprite = FalseSprite;

                }



        public override void Update(GameTime gameTime, TouchCollection tc)
        {
            // The sprite is chosen before the touch check, so a flip only shows on the next
            // Update.
            if (value) { button_sprite = TrueSprite; }else { button_sprite = FalseSprite; }
            

            if(tc.Count > 0)
            {
                // Only the first touch counts, and it is converted by Input.To720 before the
                // hitbox test.
                Vector2 TruePos = Input.To720(tc[0].Position);

                if (hitbox.Contains(TruePos))
                {
                    if (tc[0].State == TouchLocationState.Released)
                    {
                        value = !value;
                    }
                }
            }
            base.Update(gameTime, tc);

        }

        public bool GetValue()
        {
            return value;
        }

        public void SetValue(bool b)
        {
            value = b;
        }


    }
}

/*
 * A draggable knob on a horizontal track that stores its position as fullness from 0 to 1, driven
 * only by the first touch, converted through Input.To720.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using System;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace MaskGame
{
    public class Slider : Button
    {
        public float fullness;
        Vector2 Length;
        Vector2 init_grab_position;
        bool grabed;

        public Slider(Sprite SliderSprite, Vector2 Position, Vector2 Length) : base(SliderSprite, Position, 1)
        {
            this.Length = Length;
            this.Position = Position;
            fullness = 0;
        }
        public override void Update(GameTime gameTime, TouchCollection tc)
        {
            //When button is pressed, it get the focused state.
            hitbox = new Rectangle((int)(Position.X - button_sprite.frameWidth/2 + fullness * Length.X), (int)Position.Y, button_sprite.frameWidth, button_sprite.frameHeight);
            // The knob hitbox built above is offset by fullness * Length.X, so it follows the
            // drawn knob along the track.
            if (tc.Count > 0)
            {
                Vector2 poscoord = Input.To720(tc[0].Position);
                // Am I pressing it while it is not pressed ?
                if (hitbox.Contains(poscoord))
                {
                    // A drag starts only on a Pressed touch inside the knob; after that it follows
                    // the finger even off the knob until release or until no touch remains.
                    if(tc[0].State == TouchLocationState.Pressed)
                    {
                        grabed = true;
                        init_grab_position = poscoord;
                    }
                }
                if (tc[0].State == TouchLocationState.Released)
                {
                    grabed = false;
                }
                if (grabed)
                {
                    // Example: Position.X 400, Length.X 200 and a finger at 450 give 0.25; at 700
                    // the result is 1.5, which is clamped to 1 below.
                    fullness = (poscoord.X - Position.X)/Length.X;
                }
                if (fullness > 1) { fullness = 1; }
                if (fullness < 0) { fullness = 0; }
                //Set Slider Value
            }
            else
            {
                grabed = false;
            }
            base.Update(gameTime, tc);
        }

        public override void Draw(SpriteBatch spritebatch)
        {
            // The track is Length.X wide and 3 high, while the knob is drawn at Position +
            // fullness * Length, so a nonzero Length.Y shifts it vertically too.
            Game1.DrawRectangleScreen(spritebatch, new Rectangle(
                (int)Position.X,
                (int)Position.Y,
                (int)Length.X, 3), new Color(110, 62, 155));
            //Displaying Ball With Relative Position
            button_sprite.ScreenCenterDraw(spritebatch, (Position + fullness*Length));
        }
        public float GetVal() { return fullness; }
        /// <summary>
        /// Not clamped here; an out-of-range value stays until the next update with a touch clamps
        /// it.
        /// </summary>
        public void SetValue(float f)
        {
            fullness = f;
        }
    }
}

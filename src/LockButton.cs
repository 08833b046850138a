/*
 * A button that counts presses and sets secret_unlock once it has been pressed 10 times, while
 * keeping the normal Button behaviour.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace MaskGame

{
    public class LockButton : Button
    {
        int PressCount;
        public bool secret_unlock;
        public LockButton(Sprite sprite, Vector2 Position, float scale=1) : base(sprite,Position, scale)
        {
        }
        public override void Update(GameTime gameTime, TouchCollection tc)
        {

            if (IsPressed(gameTime, tc)) { PressCount++;}
            // PressCount never resets, so once the flag is set it stays true.
            if (PressCount >= 10) { secret_unlock = true; }
            base.Update(gameTime, tc);
        }

    }
}

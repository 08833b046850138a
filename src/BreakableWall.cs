/*
 * A solid, gravity-free wall that the player smashes in buff form. Contact queues its removal,
 * scatters debris across its width, vibrates the device and shakes the camera.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Linq;

namespace MaskGame
{
    public class BreakableWall : PhysicalObject
    {
        private Texture2D texture;

        /// <summary>
        /// The rectangle is given by its top-left corner, but objects are placed by the
        /// bottom-center of their feet. For example, Rectangle(100, 200, 40, 80) becomes feet (120,
        /// 280) with a 40x80 hurtbox.
        /// </summary>
        public BreakableWall(Rectangle Size, Texture2D texture, Room ObjectRoom) : base(ObjectRoom, new Vector2(Size.Width, Size.Height), new Vector2(Size.X + Size.Width / 2, Size.Y + Size.Height), false)
        {
            is_solid = true;
            this.texture = texture;
            Gravity = 0f;
        }

        public override void Update(GameTime gameTime, World world, Player player)
        {

            if (player.CurrentForm == Player.PlayerForm.buff && player.Hitbox.Intersects(Hurtbox))
            {
                // Removal is queued in RemovedStuff rather than done here. Debris is laid every 5
                // px along the width, at a Y drawn from r.Next over the top half of the wall.
                ObjectRoom.RemovedStuff.Add(this);
                for (int i = Hurtbox.X; i < Hurtbox.X + Hurtbox.Width; i += 5)
                {
                    ObjectRoom.Particles.Add(new Debris(new Vector2(i, r.Next(Hurtbox.Y, Hurtbox.Y + Hurtbox.Height / 2)), ObjectRoom, texture, new Vector2(0, 0), 1f, 200));
                }
                VibrationManager.Vibrate(150);
                Camera.ScreenShake = new Vector2(0, 10);
            }

            base.Update(gameTime, world, player);
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            // The fill runs 2 px above and 4 px below the hurtbox, and a 3 px black strip marks
            // the right edge. The fissure sprite is pinned to that edge, 25 px below mid-height.
            Game1.DrawRectangle(spriteBatch, new Rectangle(Hurtbox.X, Hurtbox.Y - 2, Hurtbox.Width, Hurtbox.Height + 6), Color.White, texture);
            Game1.DrawRectangle(spriteBatch, new Rectangle(Hurtbox.X + Hurtbox.Width - 1, Hurtbox.Y, 3, Hurtbox.Height), Color.Black, texture);
            FissureSprite.TopLeftDraw(spriteBatch, new Vector2(Hurtbox.X + Hurtbox.Width - FissureSprite.frameWidth, Hurtbox.Y + Hurtbox.Height / 2 + 25), 1f);
        }
    }
}

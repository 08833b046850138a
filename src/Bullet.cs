/*
 * A small gravity-affected projectile that records the enemy that fired it and removes itself once
 * its horizontal speed has bled off.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace MaskGame
{
    public class Bullet : PhysicalObject
    {
        /// <summary>
        /// Shared by every bullet and must be assigned before any bullet is drawn.
        /// </summary>
        static public Sprite bullet;
        public Ennemy Owner;

        public Bullet(Room SpawnRoom, Vector2 SpawnPosition, Vector2 Speed, Ennemy Owner) : base(SpawnRoom, new Vector2(5, 5), SpawnPosition, false)
        {
            this.Owner = Owner;
            Velocity = Speed;
            FeetPosition = SpawnPosition;
            Gravity = 0.3f;
            XTreshold = 0.1f;
        }

        public override void Update(GameTime gameTime, World world, Player player)
        {
            // The squared speed is compared, so removal happens below about 3.16 px/frame: a
            // Velocity.X of 3 gives 9 and the bullet is queued for removal.
            if (Velocity.X * Velocity.X < 10)
            {
                ObjectRoom.RemovedStuff.Add(this);
            }

            base.Update(gameTime, world, player);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {

            bullet.DrawFromFeet(spriteBatch, FeetPosition, 0, 1f);
        }

    }
}

/*
 * A heavy enemy that takes knockback and slides. It swaps between idle, airborne-knocked and
 * grounded sprites and sheds fluff debris when hit or killed. Each frame it sets its ground
 * friction from its state and then hands the frame to the enemy base update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace MaskGame
{
    public class Bear : Ennemy
    {




        /// <summary>
        /// The hurtbox is 86x145. WallBounceFactor 1, in the form Debris applies it
        /// (-WallBounceFactor * Velocity.X), reverses horizontal speed off walls with no loss.
        /// </summary>
        public Bear(Room SpawnRoom, Vector2 SpawnPos) : base(SpawnRoom, new Vector2(86, 145), SpawnPos, -1, 2, 0f, 0f)
        {
            idle = new Sprite(bear_idle);
            hit_air = new Sprite(bear_knocked);
            ground = new Sprite(bear_ground);
            hitted = hitted2;
            Gravity = 2f;
            GroundFactor = 0.95f;
            WallBounceFactor = 1f;
        }

        public override void Update(GameTime gameTime, World world, Player player)
        {
            Hitbox = Rectangle.Empty;

            // Used as a ground multiplier on Velocity.X (as Debris does), GroundFactor 0 stops an
            // idle bear at once. A knocked bear keeps 96% per frame and slides: 10 px/frame drops
            // to about 9.2 after two frames.
            if (enemyState == EnemyState.idle)
                GroundFactor = 0f;
            else
                GroundFactor = 0.96f;

            base.Update(gameTime, world, player);
        }

        public override void OnDeath()
        {
            // Death throws 8 fluff pieces and a hit only 2, with the same spread and gravity
            // arguments.
            SpawnDebris(fluff_debris, new Vector2(0, 0), 8, 1.1f, 13);
        }

        public override void OnHit(World world, Vector2 Knockback)
        {
            SpawnDebris(fluff_debris, new Vector2(0, 0), 2, 1.1f, 13);
            base.OnHit(world, Knockback);
        }

        public override void DecideSprite(World world)
        {
            switch (enemyState)
            {
                case EnemyState.idle:
                    CurrentSprite = idle;
                    break;
                case EnemyState.knocked:
                    // A knocked bear shows the airborne sprite until it lands, then the grounded
                    // one. Every other state falls back to idle.
                    if (!IsOnGround(world))
                    {
                        CurrentSprite = hit_air;
                    }
                    else
                    {
                        CurrentSprite = ground;
                    }
                    break;
                default:
                    CurrentSprite = idle;
                    break;
            }
        }


    }
}

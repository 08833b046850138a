/*
 * A dog enemy that chases the player by jumping toward them once they enter its view rectangle. It
 * chooses a high or long jump from the height difference and barks each time. If it reaches a
 * human player who has been idle long enough with human_idle_count % 3 == 2, the player enters the
 * pet state and the dog is removed. Otherwise the frame ends in the enemy base update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using Rectangle = Microsoft.Xna.Framework.Rectangle;

namespace MaskGame
{
    class Dog : Ennemy
    {
        /// <summary>
        /// XTreshold 0.01 keeps small horizontal speeds that a larger threshold would snap to zero,
        /// since the squared speed is compared as in Debris.
        /// </summary>
        public Dog(Vector2 Spawn, Room ObjectRoom) : base(ObjectRoom, new Vector2(60, 80), Spawn, -1, 2, 20f, 1f)
        {
            idle = new Sprite(dog_idle);
            rise = new Sprite(dog_rise);
            top = new Sprite(dog_top);
            fall = new Sprite(dog_fall);
            walk = new Sprite(dog_run);
            hit_air = new Sprite(dog_knocked);
            ground = new Sprite(dog_ground);
            hitted = dog_hitted;

            Gravity = 1.1f;
            XTreshold = 0.01f;
            GroundFactor = 0.95f;
            getbackup_time = 800;
        }

        public override void Update(GameTime gameTime, World world, Player player)
        {
            Hitbox = Rectangle.Empty;
            // The default view spans 300 px either side, 500 px above and 300 px below the feet.
            // It widens to 1000x1000 (500 either side, 600 above, 400 below) when the player is
            // human, idle and human_idle_count % 3 == 2.
            ViewField = new Rectangle((int)FeetPosition.X - 300, (int)FeetPosition.Y - 500, 600, 800);

            if (player.CurrentForm == Player.PlayerForm.human && player.CurrentState == Player.PlayerState.idle && player.human_idle_count % 3 == 2)
            {
                ViewField = new Rectangle((int)FeetPosition.X - 500, (int)FeetPosition.Y - 600, 1000, 1000);

            }

            switch (enemyState)
            {
                case EnemyState.walk:

                    // A walking dog jumps again once it has shown the same sprite for more than 3
                    // frames, so walking chains into repeated hops.
                    if (SpriteFrames > 3)
                    {

                        Jump(player);

                    }
                    break;

                case EnemyState.idle:

                    if (player.Hurtbox.Intersects(ViewField))
                    {
                        Jump(player);
                    }

                    break;

                case EnemyState.jump:
                    // On landing it keeps chasing only if the player is still in view. While
                    // airborne with zero horizontal speed, it gets a push of 1 in its direction
                    // each frame.
                    if (IsOnGround(world))
                    {
                        if (player.Hurtbox.Intersects(ViewField))
                        {
                            enemyState = EnemyState.walk;
                        }
                        else
                        {
                            enemyState = EnemyState.idle;
                        }
                    }
                    else if (Velocity.X == 0)
                    {

                        ApplyForce(new Vector2(direction, 0));
                    }
                    break;
            }

            Rectangle NewHurtbox = Hurtbox;
            // The test uses the hurtbox moved ahead by twice the velocity, so a fast-approaching
            // dog triggers petting a little before real contact.
            NewHurtbox.Offset(Velocity * 2);

            // Petting needs a human player idle this frame and last, human_idle_count % 3 == 2,
            // more than 25 state frames and no double tap pending. The base update is skipped
            // because the dog is queued for removal.
            if (NewHurtbox.Intersects(player.Hurtbox) && player.CurrentForm == Player.PlayerForm.human && player.PreviousState == Player.PlayerState.idle && player.CurrentState == Player.PlayerState.idle && player.human_idle_count % 3 == 2 && player.state_frames > 25 && Input.double_tap_waiting_frames == 0)
            {
                player.CurrentState = Player.PlayerState.pet;
                // The sign of the X gap sets the player's facing; equal X gives 0, which is
                // replaced by 1.
                player.PlayerDirection = Math.Sign(Hurtbox.X - player.Hurtbox.X);
                if (player.PlayerDirection == 0)
                    player.PlayerDirection = 1;

                ObjectRoom.RemovedStuff.Add(this);

            }

            else
                base.Update(gameTime, world, player);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);
        }

        
        /// <summary>
        /// Y grows downward, so a difference below -80 means the player stands more than 80 px
        /// higher. In that case the dog jumps steeply (1.5 sideways, -25 up); otherwise it leaps
        /// long and low (4 sideways, -15 up), in both cases toward the player and into the jump
        /// state.
        /// </summary>
        void Jump(Player player)
        {
            Bark();
            //This dog is doing smart shit
            if (player.FeetPosition.Y - FeetPosition.Y < -80)
            {
                direction = Math.Sign(player.FeetPosition.X - FeetPosition.X);
                ApplyForce(new Vector2(direction * 1.5f, -25));
                enemyState = EnemyState.jump;
            }
            else
            {
                direction = Math.Sign(player.FeetPosition.X - FeetPosition.X);
                ApplyForce(new Vector2(direction * 4, -15));
                enemyState = EnemyState.jump;

            }
        }

        void Bark()
        {
            // Picks one of three bark sounds from r.Next draws.
            if (r.Next(0, 3) == 1)
                SoundEffectPlayer.Play(bark1, 1f, 0f);
            else if (r.Next(0, 2) == 0)
                SoundEffectPlayer.Play(bark2, 1f, 0f);
            else
                SoundEffectPlayer.Play(bark3, 1f, 0f);

        }
    }
}

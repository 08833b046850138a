/*
 * A short-lived particle whose own update replaces the base physics. It fades out over its last
 * frames, applies gravity and ground friction, snaps tiny speeds to zero, and moves with per-axis
 * bounce, or just drifts when not physical. Removal is queued in RemovedParticles once opacity
 * reaches zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;

namespace MaskGame
{
    public class Debris : PhysicalObject
    {
        int DisplayFrames;
        bool physical;


        /// <summary>
        /// A wall bounce keeps half the horizontal speed, reversed.
        /// </summary>
        public Debris(Vector2 Spawn, Room SpawnRoom, Sprite sprite, Vector2 Angle, float Gravity, int DisplayFrames = 40, bool physical = true) : base(SpawnRoom, new Vector2(15, 15), Spawn, true)
        {
            this.DisplayFrames = DisplayFrames;
            this.physical = physical;
            CurrentSprite = new Sprite(sprite);
            Velocity = Angle;
            this.Gravity = Gravity;
            WallBounceFactor = 0.5f;

        }
        public Debris(Vector2 Spawn, Room SpawnRoom, Texture2D texture, Vector2 Angle, float Gravity, int DisplayFrames = 40, bool physical = true) : base(SpawnRoom, new Vector2(15, 15), Spawn, true)
        {
            this.DisplayFrames = DisplayFrames;
            this.physical = physical;
            // Built from the texture with a 40x40 rectangle at the spawn point.
            CurrentSprite = new Sprite(texture, new Rectangle((int)Spawn.X, (int)Spawn.Y, 40, 40));
            Velocity = Angle;
            this.Gravity = Gravity;
            WallBounceFactor = 0.5f;

        }
        /// <summary>
        /// A faint, stationary, non-physical variant at opacity 0.1; Gravity and WallBounceFactor
        /// keep their base values.
        /// </summary>
        public Debris(Vector2 Spawn, Room SpawnRoom, Sprite sprite, int DisplayFrames) : base(SpawnRoom, new Vector2(15, 15), Spawn, true)
        {
            this.DisplayFrames = DisplayFrames;
            this.physical = false;

            CurrentSprite = new Sprite(sprite);
            CurrentSprite.opacity = 0.1f;
            Velocity = new Vector2(0, 0);

        }

        public override void Update(GameTime gameTime, World world, Player player)
        {

            // Fading starts once lifetime passes DisplayFrames - 10 and removes 0.1 opacity per
            // frame, so a full-opacity piece with DisplayFrames 40 is queued about 10 frames
            // later. The 0.1-opacity variant is queued on its first fading frame.
            if (lifetime > DisplayFrames - 10)
            {
                CurrentSprite.opacity -= 0.1f;
            }
            if (CurrentSprite.opacity <= 0f)
            {
                ObjectRoom.RemovedParticles.Add(this);
            }


            lifetime++;

            //Sprite animation
            if (PreviousSprite == CurrentSprite)
            {
                SpriteFrames++;
            }

            else
            {
                SpriteFrames = 0;

            }

            // Stored after the comparison so the next frame can tell whether the sprite changed;
            // that is how SpriteFrames counts frames on one sprite.
            PreviousSprite = CurrentSprite;

            // Ground friction applies only to physical debris; non-physical pieces keep their
            // drift.
            if (IsOnGround(world) && physical)
            {
                Velocity.X *= GroundFactor;
            }

            //Physics update

            ApplyForce(new Vector2(0, Gravity));


            // XTreshold is compared with the squared speed on each axis, so a threshold of 0.1
            // zeroes speeds below about 0.32.
            if (Velocity.X * Velocity.X < XTreshold)
            {
                Velocity.X = 0;

            }
            if (Velocity.Y * Velocity.Y < XTreshold)
            {
                Velocity.Y = 0;

            }

            // Debris at rest checks collisions only every tenth frame (lifetime 1, 11, 21, ...).
            if (Velocity != new Vector2(0, 0) || lifetime % 10 == 1)
                CheckCollisions(world);

            if (!is_particle)
            {
                CheckForRoomChange();
            }

        }

        public override void CheckCollisions(World world)
        {
            // Non-physical debris moves straight by its velocity with no collision test.
            if (!physical)
            {
                FeetPosition += Velocity;
                return;
            }

            // The probe distance is rounded away from zero to whole pixels so sub-pixel motion
            // still finds contact: a Y speed of 0.3 probes 1 px down, and -0.3 probes 1 px up.
            Vector2 Round = Velocity;

            if (Round.Y > 0)
                Round.Y = (float)Math.Ceiling(Round.Y);
            if (Round.X > 0)
                Round.X = (float)Math.Ceiling(Round.X);

            if (Round.Y < 0)
                Round.Y = (float)Math.Floor(Round.Y);
            if (Round.X < 0)
                Round.X = (float)Math.Floor(Round.X);

            groundcollision = false;
            if (!groundcollision && world.CheckCollision(Hurtbox, new Vector2(0, Round.Y)))
            {
                groundcollision = true;
            }

            if (groundcollision)
            {
                // The vertical axis is resolved first, and the hurtbox Y is rebuilt before the
                // horizontal probe so the wall test uses the new position. A hit reverses the
                // speed scaled by the bounce factor, and the piece still moves by that reversed
                // speed this frame.
                Velocity.Y = -GroundBounceFactor * Velocity.Y;
            }

            FeetPosition.Y += Velocity.Y;
            Hurtbox.Y = (int)Math.Floor(FeetPosition.Y - HurtboxSize.Y);
            Hurtbox.Height = (int)Math.Floor(HurtboxSize.Y);

            wallcollision = false;
            if (!wallcollision && world.CheckCollision(Hurtbox, new Vector2(Round.X, 0)))
            {
                wallcollision = true;
            }

            if (wallcollision)
            {
                Velocity.X = -WallBounceFactor * Velocity.X;
            }

            FeetPosition.X += Velocity.X;
            // Feet are the bottom-center, so the box spans half its width either side: feet X 100
            // with width 15 gives Hurtbox.X 92.
            Hurtbox.X = (int)Math.Floor(FeetPosition.X - HurtboxSize.X / 2);
            Hurtbox.Width = (int)Math.Floor(HurtboxSize.X);

        }
    }
}

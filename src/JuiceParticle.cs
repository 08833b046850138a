/*
 * A drop of juice that flies, lands, and is drawn rotated along its path while in the air. Normal
 * drops use the base physics. Once their lifetime passes 30, they are pulled toward the player
 * when within 650 units, with a pull that depends on the player's form. Loss drops skip the base
 * physics, fall on their own, fade out and are removed after 30 frames. LoadContent must run
 * before any drop is created, since the constructor assigns particule_air.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using System;

namespace MaskGame
{
    public class JuiceParticle : PhysicalObject
    {
        public static Sprite particule_air;
        public static Sprite particule_ground;
        public static Sprite particule_air_black;
        public static Sprite particule_ground_black;
        public static Sprite particule_air_bright;
        public static Sprite particule_ground_bright;

        public static void LoadContent(ContentManager Content)
        {
            particule_air = new Sprite(Content.Load<Texture2D>("juicelong"),1, 1);
            particule_ground = new Sprite(Content.Load<Texture2D>("juiceground"),1, 1);
            particule_air_bright = new Sprite(Content.Load<Texture2D>("juicelong_bright"), 1, 1);
            particule_ground_bright = new Sprite(Content.Load<Texture2D>("juiceground_bright"), 1, 1);
            particule_air_black = new Sprite(Content.Load<Texture2D>("juicelong_black"), 1, 1);
            particule_ground_black = new Sprite(Content.Load<Texture2D>("juiceground_black"), 1, 1);
        }
        internal float Angle;

        internal float DisplayOpacity;
        public bool Loss;
        public JuiceParticle(Vector2 Spawn, Vector2 Launch, Room SpawnRoom, int Size, bool Loss = false) : base(SpawnRoom, new Vector2(10, 10), Spawn, false)
        {
            XTreshold = 0.001f;
            this.Loss = Loss;
            FeetPosition = Spawn;
            Gravity = 1.3f;
            GroundFactor = 0.8f;
            WallBounceFactor = 0.5f;
            // Loss drops start half transparent.
            if (Loss == false) { DisplayOpacity = 1f; }
            else { DisplayOpacity = 0.5f; }
            Velocity = Launch;
            if (Size == 1)
            {
                HurtboxSize = new Vector2(10, 10);
            }
            CurrentSprite = particule_air;
        }
        public override void Update(GameTime gameTime, World world, Player player)
        {
            // The room's particle type picks the sprite set: 0 gives normal, 1 gives black, and
            // any other value gives bright.
            if (IsOnGround(world))
            {
                if (ObjectRoom.GetParticleType() == 0) { CurrentSprite = particule_ground; }
                else if (ObjectRoom.GetParticleType() == 1) { CurrentSprite = particule_ground_black; }
                else { CurrentSprite = particule_ground_bright; }
                Angle = 0;
            }
            else
            {
                if (ObjectRoom.GetParticleType() == 0) { CurrentSprite = particule_air; }
                else if (ObjectRoom.GetParticleType() == 1) { CurrentSprite = particule_air_black; }
                else { CurrentSprite = particule_air_bright; }
                // Atan2 gives the direction of travel; a drop falling straight down at (0, 5) gets
                // π/2.
                Angle = (float)Math.Atan2(Velocity.Y, Velocity.X);
            }

            Vector2 RelativeVector = new Vector2(player.Hurtbox.Center.X - FeetPosition.X, player.Hurtbox.Center.Y - FeetPosition.Y);
            if (Loss)
            {
                if (lifetime > 30) { ObjectRoom.RemovedParticles.Add(this); }
                // Opacity is 0.5 at lifetime 0 and drops to 0 at lifetime 30, just before removal.
                DisplayOpacity = ((60 - lifetime) / 60f) - 0.5f;
            }
            else
            {
                // The buff pull grows with distance, 0.01 per unit, so at 400 units the force is
                // 4. Human and slug pulls shrink with distance: at 400 units they are 0.35 and
                // 0.175. Other forms get no pull.
                if (RelativeVector.Length() < 650 && lifetime>30)
                {
                    float lengthvalue = RelativeVector.Length();
                    RelativeVector.Normalize();
                    if (player.CurrentForm == Player.PlayerForm.buff)
                    {
                        ApplyForce(0.01f * lengthvalue * RelativeVector);
                    }
                    else if (player.CurrentForm == Player.PlayerForm.human)
                    {
                        ApplyForce(RelativeVector * 140 / lengthvalue);
                    }
                    else if (player.CurrentForm == Player.PlayerForm.slug)
                    {
                        ApplyForce(RelativeVector * 70 / lengthvalue);
                    }
                }
            }
            if (Loss == false) 
            { 
                base.Update(gameTime, world, player); 
            }
            else
            {
                // Loss drops move themselves: gravity goes through ApplyForce, then the position
                // advances by Velocity, with no base collision handling.
                lifetime += 1;
                ApplyForce(new Vector2(0, Gravity));
                FeetPosition += Velocity;
            }
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Drawing uses the angle set in Update and the current opacity.
            CurrentSprite.DrawFromFeet(spriteBatch, FeetPosition, Angle, DisplayOpacity);
        }
    }
}

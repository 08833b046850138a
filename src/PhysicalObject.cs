using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MaskGame
{
    /// <summary>
    /// Anything that lives in a room and moves: the player, enemies, particles and world objects.
    /// The hurtbox is HurtboxSize centred on the feet and standing on them.
    /// </summary>
    public class PhysicalObject
    {
        public static Random r = new Random();

        public static Sprite FlagSprite;
        public static Sprite FleurSprite;
        public static Sprite FleurBumpSprite;
        public static Sprite PollenSprite;
        public static Sprite TubeSprite;
        public static Sprite BigTubeSprite;
        public static Sprite JuiceBoxSprite;
        public static Sprite JuiceBoxBrokenSprite;
        public static Sprite verre_debris;
        public static Sprite FissureSprite;
        public static Sprite HighScoreMachineSprite;
        public static Sprite SaberStandFull;
        public static Sprite SaberStandEmpty;
        public static Sprite ShotgunStandFull;
        public static Sprite ShotgunStandEmpty;
        public static Sprite SaberParticle;
        public static Sprite ShotgunParticle;
        public static Sprite ShotgunBullet;
        public static Texture2D dontgohere;
        public static SoundEffect FlowerBump;
        public static SoundEffect BrokenGlass1;
        public static SoundEffect RespawnSound;
        public static SoundEffect SaberStandSound;
        public static SoundEffect ShotgunStandSound;

        public Room ObjectRoom;
        public Vector2 FeetPosition;
        public Vector2 Velocity;
        public Vector2 HurtboxSize;
        public Rectangle Hurtbox;

        // Objects that set no gravity stay where they are put.
        public float Gravity = 0f;
        // Share of horizontal speed kept each frame on the ground.
        public float GroundFactor = 0.9f;
        public float WallBounceFactor = 0f;
        public float GroundBounceFactor = 0f;
        // Horizontal speeds whose square is below this count as stopped.
        public float XTreshold = 0.1f;

        public bool groundcollision;
        public bool wallcollision;
        // Solid objects block the player and other objects as the ground does.
        public bool is_solid;
        // Particles stay in the room they were made in.
        public bool is_particle;
        public bool push_player;
        public int push_force;
        // Set by the player when its attack reaches this solid object.
        public bool player_hit;

        public int lifetime;
        // Frames the current sprite has been shown.
        public int SpriteFrames;
        public Sprite CurrentSprite;
        public Sprite PreviousSprite;

        public static void LoadContent(ContentManager Content)
        {
            FlagSprite = new Sprite(Content.Load<Texture2D>("objects/flag"));
            FleurSprite = new Sprite(Content.Load<Texture2D>("objects/fleur"));
            FleurBumpSprite = new Sprite(4, 100, 60, 60, Content.Load<Texture2D>("objects/fleur_bump"), 1f, false);
            PollenSprite = new Sprite(Content.Load<Texture2D>("objects/pollen"));
            TubeSprite = new Sprite(Content.Load<Texture2D>("objects/tube"));
            BigTubeSprite = new Sprite(Content.Load<Texture2D>("objects/big_tube"));
            JuiceBoxSprite = new Sprite(Content.Load<Texture2D>("objects/juicebox"));
            JuiceBoxBrokenSprite = new Sprite(Content.Load<Texture2D>("objects/juicebox_broken"));
            verre_debris = new Sprite(Content.Load<Texture2D>("objects/verre_debris"));
            FissureSprite = new Sprite(Content.Load<Texture2D>("objects/fissure"));
            HighScoreMachineSprite = new Sprite(Content.Load<Texture2D>("objects/highscore_machine"));
            dontgohere = Content.Load<Texture2D>("objects/dontgohere");
            SaberStandFull = new Sprite(Content.Load<Texture2D>("objects/saber_stand_full"));
            SaberStandEmpty = new Sprite(Content.Load<Texture2D>("objects/saber_stand_empty"));
            ShotgunStandFull = new Sprite(Content.Load<Texture2D>("objects/shotgun_stand_full"));
            ShotgunStandEmpty = new Sprite(Content.Load<Texture2D>("objects/shotgun_stand_empty"));
            SaberParticle = new Sprite(Content.Load<Texture2D>("objects/saber_particle"));
            ShotgunParticle = new Sprite(Content.Load<Texture2D>("objects/shotgun_particle"));
            ShotgunBullet = new Sprite(Content.Load<Texture2D>("objects/shotgun_bullet"));
            FlowerBump = Content.Load<SoundEffect>("objects/flower_bump");
            BrokenGlass1 = Content.Load<SoundEffect>("objects/broken_glass1");
            RespawnSound = Content.Load<SoundEffect>("objects/respawn");
            SaberStandSound = Content.Load<SoundEffect>("objects/saber_stand");
            ShotgunStandSound = Content.Load<SoundEffect>("objects/shotgun_stand");
        }

        public PhysicalObject(Room ObjectRoom, Vector2 HurtboxSize, Vector2 FeetPosition, bool is_particle = false)
        {
            this.ObjectRoom = ObjectRoom;
            this.HurtboxSize = HurtboxSize;
            this.FeetPosition = FeetPosition;
            this.is_particle = is_particle;
            UpdateHurtbox();
        }

        public void UpdateHurtbox()
        {
            Hurtbox = new Rectangle((int)Math.Floor(FeetPosition.X - HurtboxSize.X / 2), (int)Math.Floor(FeetPosition.Y - HurtboxSize.Y), (int)Math.Floor(HurtboxSize.X), (int)Math.Floor(HurtboxSize.Y));
        }

        public void ApplyForce(Vector2 Force)
        {
            Velocity += Force;
        }

        /// <summary>
        /// Whether this solid object is in the way of a rectangle moved by movement.
        /// </summary>
        public bool CheckCollision(Rectangle rectangle, Vector2 movement)
        {
            rectangle.Offset(movement);
            return rectangle.Intersects(Hurtbox);
        }

        /// <summary>
        /// Collisions stop an object up to one gravity step above the ground, so the probe reaches
        /// that far down.
        /// </summary>
        Vector2 GroundProbe()
        {
            return new Vector2(0, Math.Max(1f, (float)Math.Ceiling(Gravity)));
        }

        public bool IsOnWorldGround(World world)
        {
            return world.CheckCollision(Hurtbox, GroundProbe());
        }

        public bool IsOnGround(World world)
        {
            return Collides(world, GroundProbe());
        }

        bool Collides(World world, Vector2 movement)
        {
            if (world.CheckCollision(Hurtbox, movement))
            {
                return true;
            }
            foreach (Room room in world.Rooms)
            {
                foreach (PhysicalObject stuff in room.Stuff)
                {
                    if (stuff.is_solid && stuff != this && stuff.CheckCollision(Hurtbox, movement))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public virtual void Update(GameTime gameTime, World world, Player player)
        {
            lifetime++;
            if (PreviousSprite == CurrentSprite)
            {
                SpriteFrames++;
            }
            else
            {
                SpriteFrames = 0;
            }
            PreviousSprite = CurrentSprite;

            if (IsOnGround(world))
            {
                Velocity.X *= GroundFactor;
            }
            ApplyForce(new Vector2(0, Gravity));
            if (Velocity.X * Velocity.X < XTreshold)
            {
                Velocity.X = 0;
            }
            CheckCollisions(world);
            if (!is_particle)
            {
                CheckForRoomChange();
            }
        }

        /// <summary>
        /// Moves one axis at a time, vertical first, against the loaded ground and solid objects. A
        /// blocked axis loses its speed, or bounces back by its bounce factor.
        /// </summary>
        public virtual void CheckCollisions(World world)
        {
            // Rounded away from zero, so a fraction of a pixel still finds the wall.
            Vector2 step = new Vector2(Velocity.X > 0 ? (float)Math.Ceiling(Velocity.X) : (float)Math.Floor(Velocity.X), Velocity.Y > 0 ? (float)Math.Ceiling(Velocity.Y) : (float)Math.Floor(Velocity.Y));

            groundcollision = Collides(world, new Vector2(0, step.Y));
            if (groundcollision)
            {
                Velocity.Y = -GroundBounceFactor * Velocity.Y;
            }
            FeetPosition.Y += Velocity.Y;
            UpdateHurtbox();

            wallcollision = Collides(world, new Vector2(step.X, 0));
            if (wallcollision)
            {
                Velocity.X = -WallBounceFactor * Velocity.X;
            }
            FeetPosition.X += Velocity.X;
            UpdateHurtbox();
        }

        /// <summary>
        /// An object that walks out of its room joins the neighbouring one. Past the last generated
        /// room it waits in StuffToAddNextRoom until SetEntrance hands it over.
        /// </summary>
        public virtual void CheckForRoomChange()
        {
            if (FeetPosition.X > ObjectRoom.Exit.X)
            {
                ObjectRoom.RemovedStuff.Add(this);
                if (ObjectRoom.NextRoom == null)
                {
                    ObjectRoom.StuffToAddNextRoom.Add(this);
                    return;
                }
                ObjectRoom.NextRoom.NewStuff.Add(this);
                ObjectRoom = ObjectRoom.NextRoom;
            }
            else if (FeetPosition.X < ObjectRoom.Entrance.X && ObjectRoom.PreviousRoom != null)
            {
                ObjectRoom.RemovedStuff.Add(this);
                ObjectRoom.PreviousRoom.NewStuff.Add(this);
                ObjectRoom = ObjectRoom.PreviousRoom;
            }
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            CurrentSprite.DrawFromFeet(spriteBatch, FeetPosition);
        }

        /// <summary>
        /// Throws number pieces of sprite from the centre, each at direction plus a random push of
        /// up to spread on each axis.
        /// </summary>
        public void SpawnDebris(Sprite sprite, Vector2 direction, int number, float gravity, int spread = 5)
        {
            for (int i = 0; i < number; i++)
            {
                Vector2 push = new Vector2(r.Next(-spread, spread + 1), r.Next(-spread, spread + 1));
                ObjectRoom.Particles.Add(new Debris(Hurtbox.Center.ToVector2(), ObjectRoom, sprite, direction + push, gravity));
            }
        }

        /// <summary>
        /// Spills quantity drops the player can collect, thrown from the centre along direction.
        /// They are queued in NewStuff, since Stuff is usually being enumerated.
        /// </summary>
        public void SpawnJuice(float quantity, Vector2 direction)
        {
            for (int i = 0; i < quantity; i++)
            {
                ObjectRoom.NewStuff.Add(new JuiceParticle(Hurtbox.Center.ToVector2(), direction + new Vector2(r.Next(-5, 6), r.Next(-10, 0)), ObjectRoom, 1));
            }
        }
    }
}

/*
 * Enemies and level props that all build on PhysicalObject. LoadContent fills shared static
 * sprites and sounds, and each enemy copies the templates it needs into its own Sprite objects.
 * Ennemy.Update first resolves contact with the player (a hit from the player's Hitbox, or plain
 * body overlap), then runs the state machine, picks and advances a sprite, and finishes with the
 * base physics update. EnnemyGuy runs its patrol and charge logic before calling into
 * Ennemy.Update. Flag ends a tutorial and saves progress, Flower launches whatever touches it, and
 * FrameCounter keeps a rolling average of frame times.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;



namespace MaskGame
{
    /// <summary>
    /// Base enemy: it tracks life, juice amount and a small state machine, and turns player contact
    /// into knockback, life loss and finally death with a corpse left behind.
    /// </summary>
    public class Ennemy : PhysicalObject
    {
        // = = = SPRITES = = =
        internal Sprite idle, walk, hit_air, slide, ground, attack, shoot, reload, rise, top, fall;
        /// <summary>
        /// Static, so one sound instance is shared by every enemy; instances only pick which one to
        /// use, as with the hitted field.
        /// </summary>
        internal static SoundEffect noticed1, hitted1, hitted2, charge1, explosion, bullet, dog_hitted, bark1, bark2, bark3;
        /// <summary>
        /// Shared templates loaded once; subclasses copy them with new Sprite(template) so each
        /// enemy animates independently.
        /// </summary>
        internal static Sprite 
            // Goulet
            idle1, walk1, hit_air1, slide1, ground1, attack1,
            // Cookie
            idle4, walk4, hit_air4, slide4, attack4,
            // Mechapigeon
            idle2, hit_air2, ground2, shoot2, reload2,
            // debris
            gun_debris, bear_idle, bear_knocked, bear_ground, fluff_debris,
            // Chien
            dog_idle, dog_knocked, dog_rise, dog_top, dog_fall, dog_run, dog_ground;
        /// <summary>
        /// Must run before any enemy subclass constructor copies these templates.
        /// </summary>
        public static void LoadContent(Microsoft.Xna.Framework.Content.ContentManager Content)
        {
            idle1 = new Sprite(4, 120, 129, 250, Content.Load<Texture2D>("ennemies/1_idle")); walk1 = new Sprite(4, 120, 129, 100, Content.Load<Texture2D>("ennemies/1_walk"));
            attack1 = new Sprite(5, 120, 129, 250, Content.Load<Texture2D>("ennemies/1_attack"), 1f, false);
            hit_air1 = new Sprite(Content.Load<Texture2D>("ennemies/1_hit_air")); slide1 = new Sprite(Content.Load<Texture2D>("ennemies/1_slide")); ground1 = new Sprite(Content.Load<Texture2D>("ennemies/1_ground"));

            idle2 = new Sprite(4, 120, 129, 250, Content.Load<Texture2D>("ennemies/2_idle"));
            shoot2 = new Sprite(2, 120, 129, 65, Content.Load<Texture2D>("ennemies/2_shoot"));
            reload2 = new Sprite(18, 120, 129, 125, Content.Load<Texture2D>("ennemies/2_reload"));
            hit_air2 = new Sprite(Content.Load<Texture2D>("ennemies/2_hit_air")); ground2 = new Sprite(Content.Load<Texture2D>("ennemies/2_ground"));
            gun_debris = new Sprite(Content.Load<Texture2D>("ennemies/gun_debris"));
            bear_idle = new Sprite(Content.Load<Texture2D>("ennemies/tuto_bear_idle")); bear_knocked = new Sprite(Content.Load<Texture2D>("ennemies/tuto_bear_knocked")); bear_ground = new Sprite(Content.Load<Texture2D>("ennemies/tuto_bear_ground"));
            fluff_debris = new Sprite(Content.Load<Texture2D>("ennemies/fluff_debris"));

            dog_idle = new Sprite(2, 122, 109, 300, Content.Load<Texture2D>("ennemies/3_idle"));
            dog_run = new Sprite(Content.Load<Texture2D>("ennemies/3_run"));
            dog_rise = new Sprite(Content.Load<Texture2D>("ennemies/3_rise")); dog_top = new Sprite(Content.Load<Texture2D>("ennemies/3_top"));
            dog_fall = new Sprite(Content.Load<Texture2D>("ennemies/3_fall"));
            dog_knocked = new Sprite(Content.Load<Texture2D>("ennemies/3_knocked"));
            dog_ground = new Sprite(Content.Load<Texture2D>("ennemies/3_ground"));
            // dog_hitted keeps this sound, but noticed1 is assigned again a few lines below, so
            // after LoadContent it holds the "noticed" sound.
            dog_hitted = noticed1 = Content.Load<SoundEffect>("ennemies/hitted_dog");

            idle4 = new Sprite(4, 130, 137, 250, Content.Load<Texture2D>("ennemies/4_idle"));
            walk4 = new Sprite(6, 230, 171, 200, Content.Load<Texture2D>("ennemies/4_walk"));
            attack4 = new Sprite(3, 300, 171, 280, Content.Load<Texture2D>("ennemies/4_attack"), 1f, false);
            hit_air4 = new Sprite(Content.Load<Texture2D>("ennemies/4_knocked")); slide4 = new Sprite(Content.Load<Texture2D>("ennemies/4_ground"));
            noticed1 = Content.Load<SoundEffect>("ennemies/noticed"); hitted1 = Content.Load<SoundEffect>("ennemies/hitted"); hitted2 = Content.Load<SoundEffect>("ennemies/hitted2"); charge1 = Content.Load<SoundEffect>("ennemies/charge");
            bullet = Content.Load<SoundEffect>("ennemies/shoot");
            explosion = Content.Load<SoundEffect>("ennemies/explosion");
            bark1 = Content.Load<SoundEffect>("ennemies/bark1");
            bark2 = Content.Load<SoundEffect>("ennemies/bark2");
            bark3 = Content.Load<SoundEffect>("ennemies/bark3");
        }

        // = = = = = = = =

        internal int direction;
        /// <summary>
        /// While knocked, the enemy only stands up once its current sprite's time exceeds this
        /// value.
        /// </summary>
        internal int getbackup_time = 2000;
        /// <summary>
        /// Compared against Velocity.X squared, not its absolute value: at 3.5 the walk force stops
        /// once |Velocity.X| reaches about 1.87, and at 10 about 3.16.
        /// </summary>
        internal float walk_speed;
        // Quantité de connerie par enemi
        internal float juice_quantity;
        internal float damage;
        /// <summary>
        /// Hitbox is where the enemy counts as hitting; Rectangle.Empty means none, and
        /// Ennemy.Update refills it with Hurtbox at the end of each update when it is empty.
        /// </summary>
        public Rectangle Hitbox, ViewField, AttackRange;

        internal bool playernoticed;
        internal bool startidle;
        /// <summary>
        /// hit_last_update stays true while contact continues, so the hit sound and life loss
        /// happen once per contact rather than once per frame.
        /// </summary>
        internal bool hit_last_update, player_touched;
        internal SoundEffect hitted;

        /// <summary>
        /// previousEnemyState is written by EnnemyGuy at the start of its update and read later in
        /// the same update.
        /// </summary>
        public EnemyState enemyState, previousEnemyState;
        /// <summary>
        /// jump is only used for sprite choice (rise, top or fall by vertical speed); shoot and
        /// reload map to their own sprites.
        /// </summary>
        public enum EnemyState
        {
            idle, walk, knocked, attack, shoot, reload, jump
        };
        /// <summary>
        /// Hits the enemy absorbs: each new hit contact decrements it while above 0. With the
        /// default 2, the second hit leaves 0 and the enemy dies once it hits a wall or slows down
        /// on the ground.
        /// </summary>
        internal int life;

        public Ennemy(Room SpawnRoom, Vector2 HurtboxSize, Vector2 FeetPosition, int facing_direction, int life = 2, float damage = 20, float JuiceQuantity = 1) : base(SpawnRoom, HurtboxSize, FeetPosition)
        {
            this.life = life;
            this.direction = facing_direction;
            this.juice_quantity = JuiceQuantity;
            this.damage = damage;
            push_player = true;
            player_touched = false;
            // Starts empty so the first Update replaces it with the hurtbox.
            Hitbox = Rectangle.Empty;
        }

        /// <summary>
        /// Order matters: contact is resolved before the state switch, so a hit sets knocked and
        /// the same frame's switch already applies knocked rules.
        /// </summary>
        public override void Update(GameTime gameTime, World world, Player player)
        {
            // Only a frame with no overlap of any kind clears hit_last_update; a body-only overlap
            // between hits leaves it set.
            if (player.Hitbox.Intersects(Hurtbox) || player.Hitbox.Intersects(Hitbox))
            {

                // X points from the player toward the enemy; Y is min(enemy Y, player Y) minus
                // player Y, so it is 0 or negative and never pushes down. Enemy centre (200,300),
                // player (150,320) gives (50,-20), normalized and scaled to about (13.9,-5.6).
                Vector2 Knockback = new Vector2(Hurtbox.Center.X - player.Hurtbox.Center.X, Math.Min(Hurtbox.Center.Y, player.Hurtbox.Center.Y) - player.Hurtbox.Center.Y);
                // Normalizing a zero vector divides by zero, so an exact centre overlap defaults
                // to straight up.
                if (Knockback == new Vector2(0, 0))
                { Knockback = new Vector2(0, -1); }
                Knockback.Normalize();
                Knockback *= 15;
                // The player recoils by half the knockback unless this is a clean saber strike:
                // human form with saber, attack state, player's Hitbox on the enemy body and
                // player's Hurtbox clear of the enemy Hitbox.
                if(!player.has_saber || player.CurrentForm != Player.PlayerForm.human || !player.Hitbox.Intersects(Hurtbox) || player.Hurtbox.Intersects(Hitbox) || player.CurrentState != Player.PlayerState.attack)
                { player.Bump(-Knockback / 2); }
                // The enemy turns to face the player, opposite to the player's sprite direction.
                direction = -1 * player.CurrentSprite.direction;
                // Extra lift added after the player's recoil, so only the enemy gets it:
                // (13.9,-5.6) becomes (13.9,-10.6).
                Knockback += new Vector2(0, -5);
                OnHit(world, Knockback);
            }
            else if (player.Hurtbox.Intersects(Hurtbox))
            {
                // Body contact without a hit only shoves the enemy away at speed 5, replacing its
                // velocity; no damage and no state change.
                Vector2 Knockback = new Vector2(Hurtbox.Center.X - player.Hurtbox.Center.X, Math.Min(Hurtbox.Center.Y, player.Hurtbox.Center.Y) - player.Hurtbox.Center.Y);
                if (Knockback == new Vector2(0, 0))
                { Knockback = new Vector2(0, -1); }
                
                Knockback.Normalize();
                Knockback *= 5;
                Velocity = new Vector2(0, 0);
                Velocity = Knockback;
            }
            else
                { hit_last_update = false; }
            // Only states with shared behaviour are handled here; attack and the others are driven
            // by subclasses.
            switch (enemyState)
            {
                case EnemyState.idle:
                    break;

                case EnemyState.walk:
                    // Keeps pushing in the facing direction until the squared speed reaches
                    // walk_speed.
                    if (Velocity.X * Velocity.X < walk_speed)
                        ApplyForce(new Vector2(direction, 0));
                    break;

                case EnemyState.knocked:
                    // A knocked enemy with no life left dies when it hits a wall, or when it is on
                    // the ground with |Velocity.X| under 2.
                    if (life == 0 && (wallcollision || (Velocity.X * Velocity.X < 4 && IsOnGround(world))))
                    {
                        Die(world);
                        break;
                    }
                    // A surviving enemy gets up only when grounded, nearly stopped (|Velocity.X|
                    // under 1) and down long enough.
                    if (IsOnGround(world) && Velocity.X * Velocity.X < 1 && CurrentSprite.time > getbackup_time)
                    {
                        enemyState = EnemyState.idle;
                    }
                    break;
            }
            // The sprite is chosen after the state switch so it reflects this frame's state; the
            // sprite faces opposite to direction.
            DecideSprite(world);
            CurrentSprite.direction = -1 * direction;
            // A newly selected sprite restarts from its first frame instead of continuing where it
            // was left.
            if (CurrentSprite != PreviousSprite)
            { CurrentSprite.ResetAnimation(); }
            CurrentSprite.UpdateFrame(gameTime);
            base.Update(gameTime, world, player);
            // Runs after the base update, so the copied hurtbox is the post-physics one.
            if (Hitbox == Rectangle.Empty)
            { Hitbox = Hurtbox; }
        }

        /// <summary>
        /// Juice is spawned at twice the per-hit amount. The enemy is queued on the room's
        /// RemovedStuff and NewStuff lists with a Corpse, not removed at once. OnDeath runs before
        /// the kill count and removal.
        /// </summary>
        private void Die(World world)
        {
            if (juice_quantity > 0) SpawnJuice(10 * juice_quantity, new Vector2(0, 0));
            SoundEffectPlayer.Play(explosion, 1, 0);
            OnDeath();
            world.KillCount++;
            ObjectRoom.RemovedStuff.Add(this);
            ObjectRoom.NewStuff.Add(new Corpse(this));
        }

        /// <summary>
        /// The base version kills outright regardless of remaining life; subclasses may override
        /// it.
        /// </summary>
        public virtual void Knock(Rectangle r, World world)
        {
            Die(world);
        }

        /// <summary>
        /// Knocked splits on being airborne. Jump uses ±3 thresholds: Velocity.Y -5 gives rise, 2
        /// gives top, 4 gives fall.
        /// </summary>
        public virtual void DecideSprite(World world)
        {
            switch (enemyState)
            {
                case EnemyState.idle:
                    CurrentSprite = idle;
                    break;

                case EnemyState.walk:
                    CurrentSprite = walk;
                    break;

                case EnemyState.attack:
                    CurrentSprite = attack;
                    break;

                case EnemyState.knocked:
                    if (!IsOnGround(world))
                    { CurrentSprite = hit_air; }
                    else
                    { CurrentSprite = ground; }
                    break;

                case EnemyState.shoot:
                    CurrentSprite = shoot;
                    break;

                case EnemyState.reload:
                    CurrentSprite = reload;
                    break;

                case EnemyState.jump:
                    if (Velocity.Y < -3) CurrentSprite = rise;
                    else if (Velocity.Y > 3) CurrentSprite = fall;
                    else CurrentSprite = top;
                    break;
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {            
            CurrentSprite.DrawFromFeet(spriteBatch, FeetPosition);
        }

        /// <summary>
        /// Hook for subclasses, called from Die before the kill count and removal.
        /// </summary>
        public virtual void OnDeath()
        { }

        /// <summary>
        /// Called every frame while the player's Hitbox overlaps the enemy, so velocity is reset
        /// each frame of contact. The innocent-hit count also grows each such frame while
        /// player_touched is false, unlike the sound and life loss, which wait for a fresh contact.
        /// </summary>
        public virtual void OnHit(World world, Vector2 Knockback)
        {
            if (!player_touched) world.InnocentHitCount++;
            // The dog sound plays at half volume, every other hit sound at full.
            if (!hit_last_update) { SoundEffectPlayer.Play(hitted, (hitted == dog_hitted) ? 0.5f : 1, 0); } // Joue le son de nngggg d'impact.
            enemyState = EnemyState.knocked;
            Velocity = Knockback;
            if (life > 0 && !hit_last_update)
            {
                // Juice here is half the death amount and is thrown along twice the knockback.
                if (juice_quantity > 0) SpawnJuice(5 * juice_quantity, 2 * Knockback);
                life--;
            }
            hit_last_update = true;
        }
    }

    /// <summary>
    /// Patrolling enemy that alternates idle and walk on random timers, turns at walls, speeds up
    /// when it sees the player and charges when the player is in reach.
    /// </summary>
    class EnnemyGuy : Ennemy
    {
        // Goulet like an rushdown AI like a dude who's slow pokes around
        int wait_frames;
        /// <summary>
        /// When true, the guy stays idle until it first notices the player.
        /// </summary>
        bool start_idle;

        /// <summary>
        /// Hurtbox is 64x100 at the spawn feet; default facing is left (-1).
        /// </summary>
        public EnnemyGuy(Vector2 Spawn, Room SpawnedRoom, bool startidle = false, int facing_direction = -1) : base(SpawnedRoom,
            new Vector2(64, 100),Spawn, facing_direction)
        {
            start_idle = startidle;
            // The first idle lasts 100 sprite frames before walking, unless start_idle holds it.
            wait_frames = 100;
            walk_speed = 3.5f;
            FeetPosition = Spawn;
            HurtboxSize = new Vector2(64, 100);
            idle = new Sprite(idle1);
            walk = new Sprite(walk1);
            slide = new Sprite(slide1);
            ground = new Sprite(ground1);
            attack = new Sprite(attack1);
            hit_air = new Sprite(hit_air1);
            hitted = hitted1;
            Gravity = 1.3f;
            GroundFactor = 0.95f;
            WallBounceFactor = 1f;
            enemyState = EnemyState.idle;
            CurrentSprite = idle;
        }

        public override void Update(GameTime gameTime, World world, Player player)
        {
            // Cleared each frame; the base update refills it with the hurtbox after physics.
            Hitbox = Rectangle.Empty; //Pas d'attaque sur l'ennemie al base
            previousEnemyState = enemyState;
            switch (enemyState)
            {
                case EnemyState.idle:
                    // Idle ends after wait_frames, and the next walk lasts a random 160 to 500
                    // frames.
                    if (SpriteFrames > wait_frames && !start_idle)
                    {
                        enemyState = EnemyState.walk;
                        wait_frames = r.Next(160, 500);
                    }
                    break;
                case EnemyState.walk:
                    // Probes 10 units ahead in the walking direction and turns around on a wall.
                    if (world.CheckCollision(Hurtbox, new Vector2(direction * 10, 0)))
                    {
                        direction *= -1;
                    }
                    // Walking ends after wait_frames, followed by a random 80 to 220 frame idle.
                    if (SpriteFrames > wait_frames)
                    {
                        enemyState = EnemyState.idle;
                        wait_frames = r.Next(80, 220);
                    }
                    break;
            }
            // Through the squared comparison in Ennemy.Update, 10 allows about 3.16 units per
            // frame and 3.5 about 1.87.
            if (playernoticed)
            {
                walk_speed = 10f;
            }
            else
            {
                walk_speed = 3.5f;
            }

            // Notices player
            if (direction == -1)
            {
                // 500 wide and 160 tall, from 125 above the feet to 35 below, on the facing side.
                // Feet (1000,600) facing left gives x 500 to 1000, y 475 to 635.
                ViewField = new Rectangle((int)FeetPosition.X + (direction * 500), (int)FeetPosition.Y - 125, 500, 160);
            }
            else
            {
                ViewField = new Rectangle((int)FeetPosition.X, (int)FeetPosition.Y - 125, 500, 160);
            }

            //Attacks player
            if (direction == -1)
            {
                // A 100x100 box above the feet on the facing side.
                AttackRange = new Rectangle((int)FeetPosition.X + (direction * 100), (int)FeetPosition.Y - 100, 100, 100);
            }
            else
            {
                AttackRange = new Rectangle((int)FeetPosition.X, (int)FeetPosition.Y - 100, 100, 100);
            }

            // Noticing and attacking only start from idle or walk, so knocked or attacking guys
            // ignore the player.
            if (enemyState == EnemyState.idle || enemyState == EnemyState.walk)
            {
                if (player.Hurtbox.Intersects(ViewField))
                {
                    enemyState = EnemyState.walk;
                }
                // The first sighting plays the notice sound and releases a start_idle hold.
                if (player.Hurtbox.Intersects(ViewField) && !playernoticed)
                {
                    start_idle = false;
                    SoundEffectPlayer.Play(noticed1, 1, 0);
                    playernoticed = true;
                    enemyState = EnemyState.walk;
                }
                if (!player.Hurtbox.Intersects(ViewField) && playernoticed)
                {
                    playernoticed = false;
                }
                // A small backward push as the attack starts; the forward lunge comes later in the
                // animation.
                if (playernoticed && player.Hurtbox.Intersects(AttackRange))
                {
                    ApplyForce(new Vector2(-5 * direction, 0));

                    enemyState = EnemyState.attack;
                    SoundEffectPlayer.Play(charge1, 1, 0);
                }
            }

            //start attack
            if (previousEnemyState == EnemyState.attack && CurrentSprite.frame_event == 2)
            {
                // When the attack sprite reaches frame event 2, the guy lunges forward at 10.5.
                // The state must already have been attack at the start of this update.
                SoundEffectPlayer.Play(hitted1, 1, 0);
                ApplyForce(new Vector2(direction * 10.5f, 0));
            }
            // Once the attack animation reports it is over, the guy goes back to idle and idle
            // timing restarts.
            if (enemyState == EnemyState.attack && CurrentSprite.isOver)
            {
                enemyState = EnemyState.idle;
            }

            base.Update(gameTime, world, player);
        }

        /// <summary>
        /// Unlike the base, a grounded knocked guy shows the slide sprite while |Velocity.X|
        /// exceeds about 1.41.
        /// </summary>
        public override void DecideSprite(World world)
        {
            switch (enemyState)
            {
                case EnemyState.idle:
                    CurrentSprite = idle;
                    break;

                case EnemyState.walk:
                    CurrentSprite = walk;
                    break;

                case EnemyState.attack:
                    CurrentSprite = attack;
                    break;

                case EnemyState.knocked:
                    if (!IsOnGround(world))
                    { CurrentSprite = hit_air; }
                    else if (Velocity.X * Velocity.X > 2)
                    { CurrentSprite = slide; }
                    else
                    { CurrentSprite = ground; }
                    break;
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);
        }
    }

    /// <summary>
    /// End-of-tutorial marker with a 50x80 hurtbox that leaves the level when the player touches
    /// it.
    /// </summary>
    public class Flag : PhysicalObject
    {
        int TutorialID;
        public Flag(Room SpawnRoom, Vector2 Spawn, int TutorialID) : base(SpawnRoom, new Vector2(50, 80), Spawn)
        {
            this.TutorialID = TutorialID;
            CurrentSprite = new Sprite(FlagSprite); 
        }

        /// <summary>
        /// Runs every frame of contact: change menu, block input, record progress and save.
        /// </summary>
        public override void Update(GameTime gameTime, World world, Player player)
        {
            CurrentSprite.UpdateFrame(gameTime);
            if(player.Hurtbox.Intersects(Hurtbox))
            {
                Console.WriteLine("END OF TUTORIAL");
                // return to menu
                if (TutorialID == 1)
                {
                    // Tutorial 1 returns to the main menu; the others return to the tutorial menu.
                    Menu.MainMenu();
                }
                else
                {
                    Menu.GoBackToTutorialMenu();
                }
                Console.WriteLine("END OF TUTORIAL 2");
                Game1.ignore_input = true;
                // Dit que ce tuto est completed
                if (Save.Instance.tutorials_done < TutorialID)
                {
                    // Progress only goes up: with 2 already done, touching flag 1 leaves it at 2.
                    Save.Instance.tutorials_done = TutorialID;
                }
                Console.WriteLine("END OF TUTORIAL 3");
                Save.SaveGame();
                Console.WriteLine("END OF TUTORIAL 4");
            }
        }

    }

    /// <summary>
    /// Bounce pad that launches the player, enemies and other objects along Projection, with a
    /// shared cooldown between full bumps.
    /// </summary>
    public class Flower : PhysicalObject
    {
        Sprite idle, bump;
        /// <summary>
        /// Launch direction; a zero Y means a sideways flower.
        /// </summary>
        Vector2 Projection; // 1 partout si normal
        int bumpcooldown;
        bool horizontal;
        bool gravity_affected;

        /// <summary>
        /// Projection.X of 0 gives a flat 100x35 hurtbox, otherwise an upright 35x100; the feet are
        /// placed 8 units below the spawn.
        /// </summary>
        public Flower(Vector2 SpawnPosition, Room SpawnRoom, Vector2 Projection, bool gravity_affected = false) : 
            base(SpawnRoom, (Projection.X == 0)? new Vector2(100, 35) : new Vector2(35, 100), SpawnPosition + new Vector2(0, 8))
        {
            idle = new Sprite(FleurSprite); 
            bump = new Sprite(FleurBumpSprite);
            CurrentSprite = idle;
            this.Projection = Projection;
            horizontal = false;
            this.gravity_affected = gravity_affected;
            XTreshold = 0.05f;
            if (gravity_affected) { Gravity = 0.4f; }
            // Sideways flowers rotate their sprites by 3π/2 when launching left and π/2 when
            // launching right.
            if (Projection.Y == 0)
            {
                horizontal = true;
                if (Projection.X < 0) 
                {
                    idle.angle = (float)Math.PI * 3 / 2;
                    bump.angle = (float)Math.PI * 3 / 2;
                }
                else
                {
                    idle.angle = (float)Math.PI / 2;
                    bump.angle = (float)Math.PI / 2;
                }
            }
        }

        /// <summary>
        /// A flower without gravity never calls base.Update, so its hurtbox is set by hand while
        /// lifetime is 0.
        /// </summary>
        public override void Update(GameTime gameTime, World world, Player player)
        {
            if (lifetime == 0)
            { UpdateHurtbox(); }
            // Touching the player takes priority; other objects are skipped that frame.
            if (Hurtbox.Intersects(player.Hurtbox))
            { BumpPlayer(player); }
            else
            {
                // Scans every object in every room. Juice and corpses get a light bump without
                // cooldown; other flowers are only bumped if affected by gravity.
                foreach (Room r in world.Rooms)
                {
                    foreach (PhysicalObject o in r.Stuff)
                    {
                        // Bumpe tout sauf soi-même
                        // Ne bumpe pas les autres fleurs sauf les fleurs affectées par la gravité (comme les autres) pour éviter une horde de bugs.
                        // Bumpe les ennemis mais ne bounce pas
                        if (o != this && o.Hurtbox.Intersects(Hurtbox))
                        {
                            if (o is JuiceParticle || o is Corpse)
                            { LightBump(o); }
                            else if (!(o is Flower) || ((Flower)o).gravity_affected)
                            { Bump(o); }
                        }
                    }
                }
            }

            // Counts down once per update, so a full bump blocks the next one for 20 updates.
            if (bumpcooldown > 0)
            {
                bumpcooldown--;
            }
            if (CurrentSprite.isOver)
            {
                CurrentSprite = idle;
            }
            CurrentSprite.UpdateFrame(gameTime);
            if(gravity_affected)
            { base.Update(gameTime, world, player); }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Draw offsets per orientation: upright 1 unit lower, right-facing (120,-30),
            // left-facing (-0.5,93).
            if (Projection.X == 0)
            { CurrentSprite.DrawFromFeet(spriteBatch, new Vector2(FeetPosition.X, FeetPosition.Y + 1)); }
            else if (Projection.X > 0)
            { CurrentSprite.DrawFromFeet(spriteBatch, FeetPosition + 0.5f * new Vector2(240, -60)); }
            else
            { CurrentSprite.DrawFromFeet(spriteBatch, FeetPosition + 0.5f * new Vector2(-1, 186)); } // MAGIC NUMBER :( (hitbox 1/2 de l'image)
        }

        /// <summary>
        /// Full launch, gated by the cooldown. Sideways flowers knock enemies other than HeartGuy.
        /// Velocity is overwritten: upright with Projection (0,-1) gives Y = -27.5; sideways sets X
        /// = ±21 and Y = -8.
        /// </summary>
        void Bump(PhysicalObject o)
        {
            if (bumpcooldown == 0)
            {
                // Si ennemi, inflige knocked
                if (o is Ennemy && !(o is HeartGuy) && horizontal)
                { ((Ennemy)o).enemyState = Ennemy.EnemyState.knocked; }
                SpawnDebris(PollenSprite, Projection * 15, 6, 0.8f);
                bumpcooldown = 20;
                if (o is Player)
                { SoundEffectPlayer.Play(FlowerBump, 0.6f, 0); }
                else
                { SoundEffectPlayer.Play(FlowerBump, 0.4f, 0); }
                if (!horizontal)
                { o.Velocity.Y = Projection.Y * 27.5f; }
                else
                {
                    o.Velocity.X = Projection.X * 21;
                    o.Velocity.Y = -8f;
                }
                CurrentSprite = bump;
                CurrentSprite.ResetAnimation();
            }
        }

        /// <summary>
        /// Weaker launch with no cooldown and no sound: 13 vertically, or 10 sideways with Y = -5.
        /// </summary>
        void LightBump(PhysicalObject o)
        {
                if (!horizontal)
                { o.Velocity.Y = Projection.Y * 13; }
                else
                {
                    o.Velocity.X = Projection.X * 10;
                    o.Velocity.Y = -5f;
                }
        }

        /// <summary>
        /// Damps the player's horizontal speed to 20%, picks a new state by form and current state,
        /// then delegates to Bump for velocity, sound and cooldown.
        /// </summary>
        void BumpPlayer(Player player)
        {
            if (bumpcooldown == 0)
            {
                //Annule momentum pour mieux donner le rebond
                player.Velocity.X *= 0.2f;
                // Change l'état du player si c'est un rebond horizontal
                if (horizontal && player.CurrentForm == Player.PlayerForm.buff)
                { player.CurrentState = Player.PlayerState.roll; }
                else if (player.CurrentState == Player.PlayerState.attack ||
                    player.CurrentState == Player.PlayerState.air_attack)
                {
                    // An attacking player switches to jump only if nearly stopped after damping
                    // (|Velocity.X| under 1, i.e. under 5 before). A slug hitting a sideways
                    // flower keeps its state.
                    if (player.CurrentForm != Player.PlayerForm.slug || !horizontal)
                    {
                        if(player.Velocity.X * player.Velocity.X < 1) 
                        { player.CurrentState = Player.PlayerState.jump; }
                    }
                }
                else if (horizontal ||
                    player.CurrentForm != Player.PlayerForm.human ||
                    Input.double_tap_waiting_frames <= 0)
                { player.CurrentState = Player.PlayerState.jump; }
                // Same condition as the jump branch above: a human on an upright flower with a
                // pending double tap keeps both its state and the double-tap window.
                if (horizontal ||
                    player.CurrentForm != Player.PlayerForm.human ||
                    Input.double_tap_waiting_frames <= 0)
                { Input.double_tap_waiting_frames = 0; }
                // Sideways flowers turn the player toward the launch.
                if (horizontal) { player.PlayerDirection = Math.Sign(Projection.X); }
                Bump(player);
            }

        }

    }

    /// <summary>
    /// Ring buffer of the last Samples frame times with a running total.
    /// </summary>
    public class FrameCounter
    {
        int samples, currentFrame;
        double[] frametimes;
        double currentFrametimes;

        /// <summary>
        /// Samples divided by the total. 60 samples of 1/60 each give 60; while the buffer fills,
        /// empty slots count as 0, so 30 such frames give 120. Before any Update the total is 0 and
        /// the division yields infinity.
        /// </summary>
        public double framerate { get { return (samples / currentFrametimes); } }

        public FrameCounter(int Samples)
        {
            samples = Samples;
            currentFrame = 0;
            frametimes = new double[samples];
        }

        /// <summary>
        /// Advances the index before writing, so slot 0 is first filled after a wrap. Subtracting
        /// the overwritten time keeps the total equal to the buffer sum without re-adding it.
        /// </summary>
        public void Update(double timeSinceLastFrame)
        {
            currentFrame++;
            if (currentFrame >= frametimes.Length) currentFrame = 0;
            currentFrametimes -= frametimes[currentFrame];
            frametimes[currentFrame] = timeSinceLastFrame;
            currentFrametimes += frametimes[currentFrame];
        }
    }


}

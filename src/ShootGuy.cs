/*
 * A ranged enemy run as a state machine. Idle waits for the player to enter ViewField, then shoot
 * fires a bullet with recoil on each sprite frame event until the 12-round clip empties. Reload
 * refills the clip when its animation ends, and knocked returns to idle once the body settles.
 * ViewField is rebuilt after the switch, so each frame's checks use the rectangle from the
 * previous position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna;
using Microsoft.Xna.Framework.Audio;

namespace MaskGame
{
    internal class ShootGuy : Ennemy
    {
        /// <summary>
        /// Minimum SpriteFrames a knocked state must last before returning to idle; set to 100 in
        /// the constructor.
        /// </summary>
        int wait_frames;
        int ammo;

        

        public ShootGuy(Vector2 Spawn, Room SpawnedRoom, int direction = -1) : 
            base(SpawnedRoom, new Vector2(64,100), Spawn, direction, 2, 20, 1)
        {
            ammo = 12;
            wait_frames = 100;
            walk_speed = 3.5f;
            ObjectRoom = SpawnedRoom;
            life = 2;
            FeetPosition = Spawn;
            //spritesheets
            idle = new Sprite(idle2);
            ground = new Sprite(ground2);
            reload = new Sprite(reload2);
            shoot = new Sprite(shoot2);
            hit_air = new Sprite(hit_air2);
            hitted = hitted1;


            //initializing values
            Gravity = 1.3f;
            GroundFactor = 0.95f;
            WallBounceFactor = 1;
            this.direction = direction;
            enemyState = EnemyState.idle;
            CurrentSprite = idle;
            

        }

        public override void Update(GameTime gameTime, World world, Player player)
        {
            Hitbox = Rectangle.Empty;
            previousEnemyState = enemyState;
            switch (enemyState)
            {
                case EnemyState.shoot:
                    GroundFactor = .5f;
                    // Losing sight triggers a reload only at multiples of 3: with 12 rounds it
                    // reloads at once, while with 11 it keeps firing until 9 remain.
                    if(!player.Hurtbox.Intersects(ViewField) && ammo%3 == 0)
                    {
                        enemyState = EnemyState.reload;
                    }
                    if (CurrentSprite.frame_event == 1 && ammo > 0)
                    {
                        ammo--;
                        SoundEffectPlayer.Play(bullet, 1, 0);
                        // The bullet spawns 60 units ahead of and 67 above the feet with
                        // horizontal velocity 30, and the shooter is pushed back 3.5 and up 2.
                        ObjectRoom.NewStuff.Add(new Bullet( ObjectRoom, FeetPosition + new Vector2(direction * 60, -67), new Vector2(direction * 30, 0), this));
                        ApplyForce(new Vector2(-direction * 3.5f, -2));

                    }
                    if(ammo == 0)
                    {
                        enemyState = EnemyState.reload;
                    }
                    break;
                case EnemyState.idle:
                    GroundFactor = .9f;
                    if (player.Hurtbox.Intersects(ViewField))
                    {
                        enemyState = EnemyState.shoot;
                        SoundEffectPlayer.Play(noticed1, 1, 0);
                    }
                    break;
                case EnemyState.knocked:
                    GroundFactor = .9f;
                    // Velocity.X squared below 1 means horizontal speed under 1 in either
                    // direction.
                    if (IsOnGround(world) && Velocity.X*Velocity.X < 1 && SpriteFrames > wait_frames)
                    {
                        enemyState = EnemyState.idle;
                            
                    }
                    break;

                case EnemyState.reload:
                    if (CurrentSprite.isOver) { ammo = 12; enemyState = EnemyState.idle; }
                    break;
            }
            // The 500x160 sight box faces the direction: at FeetPosition.X 1000 it spans 500 to
            // 1000 facing left and 1000 to 1500 facing right, from 125 above the feet to 35 below.
            if(direction == -1)
            {
                ViewField = new Rectangle((int)FeetPosition.X + direction*500, (int)FeetPosition.Y-125, 500, 160);
            }else
            {
                ViewField = new Rectangle((int)(FeetPosition.X), (int)FeetPosition.Y - 125, 500, 160);
            }
            
            base.Update(gameTime, world, player);
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);
        }
        public override void DecideSprite(World world)
        {
            base.DecideSprite(world);
        }

        public override void OnDeath()
        {
            
        }
    }
}

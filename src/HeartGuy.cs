/*
 * An enemy that faces one way, notices the player inside a view box in front of it, walks toward
 * them and charges with a melee attack that also breaks tubes. Each frame, Update rebuilds its
 * view, attack-range and hit rectangles from FeetPosition and direction. It then steps a state
 * machine over idle, walk and attack and hands off to the base update. frames_since_change times
 * how long the enemy has gone unnoticed, so it can drop back to idle or turn around.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace MaskGame
{
    public class HeartGuy : Ennemy
    {
        public HeartGuy(Vector2 SpawnPosition, Room SpawnRoom, int direction = -1) : base(SpawnRoom, new Vector2(100, 110), SpawnPosition, direction, 3, 30f, 1f)
        {
            getbackup_time = 40;
            walk_speed = 7;
            idle = new Sprite(idle4);
            walk = new Sprite(walk4);
            slide = new Sprite(slide4);
            ground = new Sprite(slide4);
            attack = new Sprite(attack4);
            hit_air = new Sprite(hit_air4);
            hitted = hitted1;
            Gravity = 1.3f;
            GroundFactor = 0.93f;
            WallBounceFactor = 1f;
            CurrentSprite = idle;
            enemyState = Ennemy.EnemyState.idle;
        }
        /// <summary>
        /// This counter is reset to 0 when the player is noticed or lost and when idle turns
        /// around. It is compared against 60 and 150 below.
        /// </summary>
        int frames_since_change;
        public override void Update(GameTime gameTime, World world, Player player)
        {
            frames_since_change++;
            previousEnemyState = enemyState;
            // Hitbox is cleared every frame, so it exists only while the attack code below sets
            // it.
            Hitbox = Rectangle.Empty;
            // The view field is 450 wide and 260 tall, reaching from 225 above the feet to 35
            // below them, on the facing side. For example, with the feet at X=1000 and facing
            // left, it spans X 550 to 1000.
            if (direction == -1)
            {
                ViewField = new Rectangle((int)FeetPosition.X + direction * 450, (int)FeetPosition.Y - 225, 450, 260);
            }
            else
            {
                ViewField = new Rectangle((int)FeetPosition.X, (int)FeetPosition.Y - 225, 450, 260);
            }
            // The attack range is 150 wide and 100 tall, just above the feet, on the facing side.
            if (direction == -1)
            {
                AttackRange = new Rectangle((int)FeetPosition.X + direction * 150, (int)FeetPosition.Y - 100, 150, 100);
            }
            else
            {
                AttackRange = new Rectangle((int)FeetPosition.X, (int)FeetPosition.Y- 100, 150, 100);
            }

            // Facing follows the player whenever they are in view and no attack is running. It
            // also keeps following them while walking, even out of view.
            if (player.Hurtbox.Intersects(ViewField) && enemyState != Ennemy.EnemyState.attack) { direction = Math.Sign(player.FeetPosition.X - FeetPosition.X); }
            else if (enemyState==EnemyState.walk)
            {
                direction = Math.Sign(player.FeetPosition.X - FeetPosition.X);
            }
            if (enemyState == Ennemy.EnemyState.idle || enemyState == Ennemy.EnemyState.walk)
            {
                if (player.Hurtbox.Intersects(ViewField) && playernoticed == false)
                {
                    // The notice sound plays only when coming from idle, not when the player
                    // re-enters view during a walk.
                    if (enemyState != EnemyState.walk) { SoundEffectPlayer.Play(noticed1, 1f, 0f); }
                    playernoticed = true;
                    frames_since_change = 0;
                }
                if (player.Hurtbox.Intersects(ViewField))
                {
                    enemyState = EnemyState.walk;
                    direction = Math.Sign(player.FeetPosition.X - FeetPosition.X);
                }
                // Losing sight resets the timer, which starts the 60-frame countdown back to idle
                // further down.
                if (playernoticed && !player.Hurtbox.Intersects(ViewField))
                {
                    playernoticed = false;
                    frames_since_change = 0;
                }
                if (playernoticed)
                {
                    // A tube in any room that overlaps the attack range also starts an attack,
                    // even when the player is out of range.
                    foreach (Room r in world.Rooms)
                    {
                        foreach (PhysicalObject obj in r.Stuff)
                        {
                            if (obj is Tube && ((Tube)obj).Hurtbox.Intersects(AttackRange))
                            {
                                enemyState = EnemyState.attack;
                            }
                        }
                    }
                    // A small backward push of 5 winds up the charge. The forward push of 17 comes
                    // later, when the attack sprite's frame event fires.
                    if (player.Hurtbox.Intersects(AttackRange))
                    {
                        ApplyForce(new Vector2(-5 * direction, 0));
                        enemyState = EnemyState.attack;
                        SoundEffectPlayer.Play(charge1, 1f, 0f);
                    }
                }
            }
            // previousEnemyState was captured at the start of the frame, so the lunge and its
            // sound run only when the attack was already under way and CurrentSprite reports
            // frame_event 1.
            if (previousEnemyState == EnemyState.attack && CurrentSprite.frame_event == 1)
            {
                SoundEffectPlayer.Play(hitted1, 1, 0);
                ApplyForce(new Vector2(direction * 17, 0));
            }
            if (enemyState == Ennemy.EnemyState.attack)
            {
                // The hitbox exists only after the first frame index and only while the attack
                // sprite is current. It is 120 wide by 100 tall on the facing side.
                if (CurrentSprite.frameIndex > 0 && attack == CurrentSprite) 
                {
                    if (direction == -1)
                    {
                        Hitbox = new Rectangle((int)FeetPosition.X + direction * 120, (int)FeetPosition.Y - 100, 120, 100);
                    }
                    else
                    {
                        Hitbox = new Rectangle((int)FeetPosition.X, (int)FeetPosition.Y - 100, 120, 100);
                    }
                    foreach (Room r in world.Rooms)
                    {
                        foreach (PhysicalObject obj in r.Stuff)
                        {
                            if (obj is Tube)
                            {
                                Tube tube = (Tube)obj;
                                if (tube.Hurtbox.Intersects(Hitbox))
                                {
                                    // Each tube hit breaks with a push along the facing direction,
                                    // and the enemy recoils by setting its horizontal velocity to
                                    // -2 times direction.
                                    tube.Break(new Vector2(direction * 15, 5));
                                    Velocity.X = -2 * direction;
                                }
                            }
                        }
                    }
                }
                if (CurrentSprite.isOver == true)
                {
                    enemyState = Ennemy.EnemyState.idle;
                }
            }
            // After more than 60 frames of walking without seeing the player, it gives up and
            // idles.
            if (enemyState==EnemyState.walk && playernoticed == false && frames_since_change > 60)
            {
                enemyState = Ennemy.EnemyState.idle;
                frames_since_change = 0;
            }
            // After more than 150 unnoticed idle frames it flips direction and restarts the count,
            // so it keeps looking back and forth.
            if (enemyState == Ennemy.EnemyState.idle && playernoticed == false && frames_since_change > 150)
            {
                frames_since_change = 0;
                direction = -direction;
            }
            base.Update(gameTime, world, player);
        }
    }
}

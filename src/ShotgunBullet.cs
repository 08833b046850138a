/*
 * A gravity-free shotgun projectile. Each update it scans every room's objects, knocking back
 * enemies it overlaps and breaking tubes and juice boxes in its path. It removes itself on enemy
 * contact, on a wall or ground collision, or once lifetime exceeds 6.
 */
using MaskGame;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Security.Cryptography.X509Certificates;

namespace MaskGame
{
    public class ShotgunBullet : PhysicalObject
    {

        public ShotgunBullet(Vector2 Position, Vector2 Velocity, Room SpawnRoom) :
            base(SpawnRoom, new Vector2(50, 20), Position)
        {
            CurrentSprite = PhysicalObject.ShotgunBullet;
            this.Velocity = Velocity;
            Gravity = 0f;
        }
        public override void Update(GameTime gameTime, World world, Player player)
        {
            // Breakables are tested against the hurtbox shifted by one step of velocity, so they
            // break before the bullet reaches them; enemies use the current hurtbox.
            Rectangle DestructionBox = Hurtbox;
            DestructionBox.Offset(Velocity);

            foreach (var room in world.Rooms)
            {
                foreach (var Object in room.Stuff)
                {
                    if (Object is Ennemy enemy)
                    {
                        if (enemy.Hurtbox.Intersects(Hurtbox))
                        {
                            // Knockback is a third of the bullet velocity plus 5 upward; the scan
                            // continues, so every enemy overlapped this frame is hit.
                            enemy.OnHit(world, Velocity/3 + new Vector2(0, -5));
                            ObjectRoom.RemovedStuff.Add(this);
                        }
                    }
                    else if (Object is Tube tube)
                    {
                        if (tube.Hurtbox.Intersects(DestructionBox))
                        {
                            tube.Break(Velocity / 5);
                        }
                    }
                    else if (Object is JuiceBox juicebox)
                    {
                        if (juicebox.Hurtbox.Intersects(DestructionBox))
                        {
                            juicebox.Break();
                        }
                    }
                }
            }

            if (lifetime > 6) { ObjectRoom.RemovedStuff.Add(this); }
            base.Update(gameTime, world, player);
            if(wallcollision || groundcollision)
            {
                ObjectRoom.RemovedStuff.Add(this);
            }
        }
        
    }
}

/*
 * A falling glass box of juice that stacks on other juice boxes and pushes the player. It breaks
 * when the player's hitbox touches it, or when the parameterless Break is called. Breaking removes
 * it, leaves a broken corpse, throws debris, plays a sound and releases its Quantity of juice.
 */
using Microsoft.Xna.Framework;
using System;
using System.Linq;

namespace MaskGame
{
    class JuiceBox : PhysicalObject
    {

        float Quantity;
        public JuiceBox(Vector2 Spawn, Room SpawnRoom, float Quantity=20) : base(SpawnRoom, new Vector2(50, 70), Spawn, false)
        {
            CurrentSprite = new Sprite(JuiceBoxSprite);
            push_force = 10;
            push_player = true;
            Gravity = 1.4f;
            this.Quantity = Quantity;
        }
        public override void Update(GameTime gameTime, World world, Player player)
        {
            CurrentSprite.UpdateFrame(gameTime);
            if (player.Hitbox.Intersects(Hurtbox))
            {
                Break(player);
            }
            // Gravity is set back to 1.4 every frame, before the base physics runs.
            Gravity = 1.4f;
            base.Update(gameTime, world, player);
            // This probes 2 units below the box. If another juice box overlaps that area, this
            // frame's velocity is subtracted from the position and then zeroed, so the box rests
            // on top.
            Rectangle below = Hurtbox;
            below.Offset(new Vector2(0, 2));
            foreach (Room r in world.Rooms)
            {
            foreach (PhysicalObject o in r.Stuff)
                {
                    if (o is JuiceBox && o != this && o.Hurtbox.Intersects(below)) 
                    {
                        FeetPosition -= Velocity;
                        Velocity = Vector2.Zero;
                    }
                }
            }
        }
        public void Break(Player player)
        {
            // The x part points from the player's centre toward the box. The y part is negative
            // only when the box is higher than the player, and 0 otherwise.
            Vector2 vec = new Vector2((Hurtbox.Center.X - player.Hurtbox.Center.X), Math.Min(Hurtbox.Center.Y, player.Hurtbox.Center.Y) - player.Hurtbox.Center.Y);
            // Normalizing a zero vector would give NaN, so straight up is used instead.
            if (vec == new Vector2(0, 0)) { vec = new Vector2(0, -1); }
            vec.Normalize();
            vec = vec * 15;
            SpawnDebris(verre_debris, new Vector2(player.Velocity.X, -15), 3, 1.1f, 13);
            // The vector is scaled to length 15, so the player is bumped about 1.67 units away
            // from the box.
            player.Bump(-vec / 9);
            ObjectRoom.RemovedStuff.Add(this);
            ObjectRoom.NewStuff.Add(new Corpse(this, JuiceBoxBrokenSprite));
            // The juice is thrown upward, against the player's horizontal velocity, at two thirds
            // of its size.
            SpawnJuice(Quantity, new Vector2(-player.Velocity.X/1.5f,-20));
            SoundEffectPlayer.Play(BrokenGlass1, 1, 0);
        }
        public void Break()
        {
            SpawnDebris(verre_debris, new Vector2(0, -15), 3, 1.1f, 13);
            ObjectRoom.RemovedStuff.Add(this);
            ObjectRoom.NewStuff.Add(new Corpse(this, JuiceBoxBrokenSprite));
            SpawnJuice(Quantity, new Vector2(0, -20));
            SoundEffectPlayer.Play(BrokenGlass1,1,0);
        }
    }
}

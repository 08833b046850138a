/*
 * Models a breakable glass tube that falls as a solid obstacle without bounce, and shatters when
 * player_hit is set. It pushes the player away, then scatters debris and removes itself.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
namespace MaskGame
{
    class Tube : PhysicalObject
    {
        /// <summary>
        /// size 1 uses a 50 by 150 body and TubeSprite; any other size uses a 50 by 250 body and
        /// BigTubeSprite.
        /// </summary>
        public Tube(Vector2 Spawn, Room SpawnRoom, int size = 1) : base(SpawnRoom, (size == 1 ? new Vector2(50, 150) : new Vector2( 50,250) ),Spawn,false)
        {
            if(size == 1)
            {
                CurrentSprite = new Sprite(TubeSprite);

            }else
            {
                CurrentSprite = new Sprite(BigTubeSprite);
            }
            push_player = false;
            is_solid = true;

            Gravity = 1.4f;
            GroundBounceFactor = 0;
            WallBounceFactor = 0;
        }

        public override void Update(GameTime gameTime, World world, Player player)
        {
            CurrentSprite.UpdateFrame(gameTime);
            if (player_hit)
            {
                // The Y part is 0 unless the tube's center is above the player's. A tube 30 units
                // to the right at equal height gives (30, 0), which is normalized and scaled to
                // (15, 0), so the player is bumped by (-5, 0).
                Vector2 Difference = new Vector2(Hurtbox.Center.X - player.Hurtbox.Center.X, Math.Min(Hurtbox.Center.Y, player.Hurtbox.Center.Y)-player.Hurtbox.Center.Y);

                // Normalizing a zero vector would give NaN, so an exact overlap falls back to (0,
                // -1).
                if(Difference == new Vector2(0,0)) { Difference = new Vector2(0, -1); }
                Difference.Normalize();
                Difference *= 15;

                    player.Bump(-Difference/3);
                    Break(new Vector2(player.Velocity.X, -15 ));

                
            }
            base.Update(gameTime, world, player);
        }


        /// <summary>
        /// Removal is queued through RemovedStuff rather than done at once.
        /// </summary>
        public void Break(Vector2 Projection)
        {
            SpawnDebris(verre_debris, Projection, 7, 1.1f, 13);
            ObjectRoom.RemovedStuff.Add(this);

            SoundEffectPlayer.Play(BrokenGlass1);
        }
    }
}

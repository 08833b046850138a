/*
 * A falling mask pickup: touching the player equips and unlocks its mask and queues its own
 * removal, while within 800 units it turns down MusicManager.special_music_volume by distance.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Linq;

namespace MaskGame
{
    public class SecretMask : PhysicalObject
    {
        private int ID;

        public SecretMask(int ID, Vector2 SpawnPosition, Room SpawnRoom) : 
            base(SpawnRoom, new Vector2(30, 40), SpawnPosition)
        {
            CurrentSprite = new Mask(ID).sprite;
            this.ID = ID;
            Gravity = 1f;
        }
        public override void Update(GameTime gameTime, World world, Player player)
        {
            if (player.Hurtbox.Intersects(Hurtbox))
            {
                player.ChangeMask(ID, true);
                ObjectRoom.RemovedStuff.Add(this);
                Mask.UnlockMask(ID);

            }else if((player.FeetPosition-FeetPosition).Length() < 800)
            {
                // Volume is (distance - 300) / 500, floored at 0 and only ever lowered here: 550
                // units gives 0.5, and anything within 300 gives 0.
                if(Math.Max(((player.FeetPosition - FeetPosition).Length() - 300)/500, 0) < MusicManager.special_music_volume)
                {
                    MusicManager.special_music_volume = Math.Max(((player.FeetPosition - FeetPosition).Length() - 300) / 500, 0);
                }
            }
            base.Update(gameTime, world, player);
        }
    }
}

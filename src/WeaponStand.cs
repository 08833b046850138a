/*
 * A stand that gives the player one weapon on contact: WeaponId 0 gives the saber and 1 the
 * shotgun. On pickup it turns on the matching HUD icon, plays a sound and switches to its empty
 * sprite.
 */
using System.Security.Cryptography;
using System.Security.Policy;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace MaskGame
{
    class WeaponStand : PhysicalObject
    {
        bool hold_weapon;
        int WeaponID;
        public WeaponStand(Vector2 SpawnPoint, Room SpawnRoom, int WeaponId) : 
            base(SpawnRoom, new Vector2(90,47), SpawnPoint)
        {
            Gravity = World.gravity;
            WeaponID = WeaponId;
            // Any id other than 0 shows the shotgun sprite, though Update grants the shotgun only
            // for id 1.
            if (WeaponId == 0)
            {
                CurrentSprite = SaberStandFull;
            }else
            {
                CurrentSprite = ShotgunStandFull;
            }
            
            hold_weapon = true;
        }

        public override void Update(GameTime gameTime, World world, Player player)
        {
            // A player who already owns the weapon leaves the stand full, and once emptied it
            // never gives again because hold_weapon is not reset.
            if (player.Hurtbox.Intersects(Hurtbox) && hold_weapon)
            {
                if (!player.has_saber && WeaponID == 0)
                {
                    player.has_saber = true;
                    HUD.SabreIcon.enabled = true;
                    hold_weapon = false;
                    SoundEffectPlayer.Play(SaberStandSound, 1, 0);
                    CurrentSprite = SaberStandEmpty;
                }else if (!player.has_shotgun && WeaponID == 1)
                {
                    player.has_shotgun = true;
                    HUD.ShotgunIcon.enabled = true;
                    hold_weapon = false;
                    SoundEffectPlayer.Play(ShotgunStandSound, 1, 0);
                    CurrentSprite = ShotgunStandEmpty;


                }
                    
            }
            base.Update(gameTime, world, player);
        }
    }
}

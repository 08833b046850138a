/*
 * A prop that, once the player comes close, releases 16 juice particles, one every 13 updates, and
 * then stops for good. It runs the base physics update only when it was built with gravity.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MaskGame

{
    class HighScoreMachine : PhysicalObject
    {
        int money_given;
        int cooldown;
        public HighScoreMachine(Vector2 Spawn, Room ObjectRoom, bool gravity_affected=false) : base(ObjectRoom, new Vector2(70, 200), Spawn, false)
        {
            CurrentSprite = HighScoreMachineSprite;
            money_given = 0;
            if (gravity_affected) {Gravity = 1f;}
        }
        public override void Update(GameTime gameTime, World world, Player player)
        {
            CurrentSprite.UpdateFrame(gameTime);
            if (cooldown > 0) { cooldown--; }
            // A squared length under 90000 means a distance under 300. Once money_given is above
            // zero, the stream carries on even if the player walks away.
            if ((player.FeetPosition-FeetPosition).LengthSquared() < 90000 || money_given > 0)
            {
                if (money_given < 16 && cooldown == 0)
                {
                    // Each particle spawns 40 units above the feet and drifts left and up.
                    ObjectRoom.NewStuff.Add(new JuiceParticle(FeetPosition + new Vector2(0, -40), new Vector2(-1, -0.5f), ObjectRoom, 1, false));
                    money_given++;
                    cooldown = 13;
                    SoundEffectPlayer.Play(RespawnSound, 0.5f, 0.2f);
                }
                
            }
            // Gravity is set to 1 in the constructor only when gravity_affected is true.
            if (Gravity==1)
            {
                base.Update(gameTime, world, player);
            }
        }
    }
}

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MaskGame
{
    public class RespawnBloc : PhysicalObject
    {
        Vector2 RespawnPosition;

        /// <summary>
        /// Base position is the bottom-center of Rect, so a rectangle at (10, 20) sized 40x30 gives
        /// size (40, 30) and position (30, 50).
        /// </summary>
        public RespawnBloc(Rectangle Rect, Room SpawnRoom, Vector2 RespawnPosition) : base(SpawnRoom, new Vector2(Rect.Width, Rect.Height), new Vector2(Rect.X +.5f*Rect.Width, Rect.Y + Rect.Height))
        {
            Gravity = 0f;
            this.RespawnPosition = RespawnPosition;
        }
        public override void Update(GameTime gameTime, World world, Player player)
        {
            // Runs on every update where the hurtboxes overlap, so the sound repeats for as long
            // as RespawnPosition stays inside this block.
            if (player.Hurtbox.Intersects(Hurtbox))
            {
                player.FeetPosition = RespawnPosition;
                // Clearing velocity stops the player carrying its earlier speed into the respawn
                // point.
                player.Velocity = Vector2.Zero;
                player.CurrentState = Player.PlayerState.idle;
                SoundEffectPlayer.Play(RespawnSound, .5f, 0);
            }
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            Game1.DrawRectangle(spriteBatch, Hurtbox, Color.White, dontgohere);
        }
    }
}

/*
 * A mask thrown out with a launch velocity that falls, bounces at half speed off walls and ground,
 * and is drawn from its feet with the given sprite.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace MaskGame
{
    class DroppedMask : PhysicalObject
    {
        internal Sprite MaskSprite;
        internal float Angle;

        public DroppedMask(Vector2 Spawn, Vector2 Launch, Sprite sprite, Room SpawnRoom) : base(SpawnRoom, new Vector2(25, 25), Spawn, false)
        {
            MaskSprite = sprite;
            FeetPosition = Spawn;
            Gravity = 1.3f;
            // GroundFactor 0 removes horizontal speed on the ground when applied as a multiplier,
            // as Debris applies it.
            GroundFactor = 0f;
            WallBounceFactor = .5f;
            GroundBounceFactor = .5f;
            Velocity = Launch;
            // Angle is the draw rotation; nothing here changes it from 0.
            Angle = 0;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            MaskSprite.DrawFromFeet(spriteBatch, FeetPosition, Angle, 1f);
        }
    }
}

/*
 * A faded body left behind by an enemy or object that falls and slides under its own physics. Once
 * it rests on world ground, it is swapped for a static Furniture piece tinted with the room's
 * theme color.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace MaskGame
{
    class Corpse : PhysicalObject
    {
        Sprite sprite;

        /// <summary>
        /// Enemy corpses keep the enemy's hurtbox and grounded sprite. They slide longer, with
        /// GroundFactor 0.99 against 0.96 for the other constructors.
        /// </summary>
        public Corpse(Ennemy ennemy) : base(ennemy.ObjectRoom, ennemy.HurtboxSize, ennemy.FeetPosition, false)
        {
            Gravity = 1f;
            GroundFactor = 0.99f;
            sprite = new Sprite(ennemy.ground);
            sprite.opacity = 0.3f;
        }
        public Corpse(PhysicalObject game_object, Sprite sprite) : base(game_object.ObjectRoom, game_object.HurtboxSize, game_object.FeetPosition, false)
        {
            
            Gravity = 1f;
            GroundFactor = 0.96f;
            this.sprite = new Sprite(sprite);
            this.sprite.opacity = 0.3f;
        }
        /// <summary>
        /// A point-spawned corpse with a 10x10 box.
        /// </summary>
        public Corpse(Vector2 Spawn, Sprite sprite, Room SpawnRoom) : base(SpawnRoom, new Vector2(10, 10), Spawn, false)
        {
            Gravity = 1f;
            GroundFactor = 0.96f;
            this.sprite = new Sprite(sprite);
            this.sprite.opacity = 0.3f;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            sprite.DrawFromFeet(spriteBatch, FeetPosition, 0, 1f);
        }

        public override void Update(GameTime gameTime, World world, Player player)
        {
            base.Update(gameTime, world, player);
            // Checked after the physics step and requires velocity exactly zero, so a corpse still
            // creeping does not convert. On conversion it is queued out of Stuff and added to the
            // room's furniture at its resting feet.
            if (Velocity == new Vector2(0, 0) && IsOnWorldGround(world))
            {
                ObjectRoom.RemovedStuff.Add(this);
                ObjectRoom.furniture.Add(new Furniture(sprite, FeetPosition, ObjectRoom.GetThemeColor()));
            }
        }
    }
}

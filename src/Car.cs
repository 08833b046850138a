/*
 * A short-lived jumping car that plays the StopLight car animation once and hops upward on a
 * marked frame. It smashes every enemy, juice box and tube it overlaps in any room. When the
 * animation ends it removes itself and leaves a car particle behind.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xamarin.Essentials;

namespace MaskGame
{
    public class Car : PhysicalObject
    {
        public Car(Vector2 Position, Room SpawnRoom) : base(SpawnRoom, new Vector2(200,130), Position, false)
        {
            // Each car gets its own Sprite instance, rewound so the animation starts from the
            // beginning.
            CurrentSprite = new Sprite(StopLight.car_jump);
            CurrentSprite.ResetAnimation();
        }

        public override void Update(GameTime gameTime, World world, Player player)
        {
            CurrentSprite.UpdateFrame(gameTime);
            // An upward push of 5 is applied on each update where the sprite reports frame event
            // 4.
            if (CurrentSprite.frame_event == 4)
            {
                ApplyForce(new Vector2(0, -5));
            }

            // Scans the Stuff of every room in the world, not only the car's own, so objects in
            // neighbouring rooms are hit too.
            foreach(Room room in world.Rooms)
            {
                foreach(PhysicalObject stuff in room.Stuff)
                {
                    if(stuff.Hurtbox.Intersects(Hurtbox))
                    {
                        if(stuff is Ennemy)
                        {
                            ((Ennemy)stuff).Knock(Hurtbox, world);
                        }
                        else if (stuff is JuiceBox)
                        {
                            ((JuiceBox)stuff).Break();
                        }
                        else if (stuff is Tube)
                        {
                            ((Tube)stuff).Break(new Vector2(0,-2));
                        }
                    }
                }
            }

            // Removal is queued through RemovedStuff. The particle is non-physical, drifts at (2,
            // 4) with gravity 0.5 for 200 frames, and starts 30 px right of and 40 px below the
            // feet.
            if (CurrentSprite.isOver)
            {
                ObjectRoom.RemovedStuff.Add(this);
                ObjectRoom.Particles.Add(new Debris(FeetPosition + new Vector2(30, 40), ObjectRoom, StopLight.car_particle, new Vector2(2, 4), 0.5f, 200, false));
            }

            base.Update(gameTime, world, player);
         }
    }
}

/*
 * Runs a roadside traffic light that cycles red, green, orange and back to red on frame counters.
 * It plays a sound on the switches to green and to red when the player is in the same room or
 * within 500 units. While it is red, a player or enemy passing through its hurtbox along the
 * light's direction spawns a Car 150 units ahead, and a 40-frame cooldown then blocks further
 * spawns. LoadContent must run before any light is built, because the constructor builds its
 * sprites from the static ones loaded there.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;



namespace MaskGame
{
    public class StopLight : PhysicalObject
    {
        public enum LightState { green, orange, red };
        /// <summary>
        /// Public current state; it starts red and is advanced only by the first switch in Update.
        /// </summary>
        public LightState lightstate;

        /// <summary>
        /// Shared templates filled by LoadContent; the constructor builds each light's sprites from
        /// either the normal set or the Big set.
        /// </summary>
        static Sprite Red;
        static Sprite Green;
        static Sprite Orange;

        static Sprite RedBig;
        static Sprite OrangeBig;
        static Sprite GreenBig;


        Sprite red;
        Sprite green;
        Sprite orange;

        public static SoundEffect red_sound;
        public static SoundEffect green_sound;
        public static SoundEffect car_sound;


        public static Sprite car_jump;
        public static Sprite car_particle;

        public static void LoadContent(ContentManager Content)
        {
            car_jump = new Sprite(8, 267, 163, 30, Content.Load<Texture2D>("car_jump"), 1, false, false);
            car_particle = new Sprite(Content.Load<Texture2D>("car_particle"), 1);

            Red = new Sprite(2, 55, 246, 100, Content.Load<Texture2D>("stoplight_red"), 1, false, false);
            Green = new Sprite(Content.Load<Texture2D>("stoplight_green"), 1);
            Orange = new Sprite(Content.Load<Texture2D>("stoplight_orange"), 1);
            
            RedBig = new Sprite(2, 55, 400, 100, Content.Load<Texture2D>("stoplight_red_big"), 1, false, false);
            GreenBig = new Sprite(Content.Load<Texture2D>("stoplight_green_big"), 1);
            OrangeBig = new Sprite(Content.Load<Texture2D>("stoplight_orange_big"), 1);

            car_sound = Content.Load<SoundEffect>("car");

            red_sound = Content.Load<SoundEffect>("fire2");
            green_sound = Content.Load<SoundEffect>("fire1");

            
         }


        /// <summary>
        /// light_frames counts frames in the current state and is reset to 0 on each transition;
        /// cooldown_frames counts down to 0 and blocks car spawns while above it.
        /// </summary>
        int light_frames;
        int cooldown_frames;

        /// <summary>
        /// State lengths in frames, compared with &gt;, so each state lasts one frame more than its
        /// value.
        /// </summary>
        float green_frames;
        float orange_frames;
        float red_frames;

        int LightDirection; //1 pour les lampadaire qui clignotent dans l'direction positive

        /// <summary>
        /// size 1 gives a 43 by 235 body, and any other size gives the 43 by 390 body with the Big
        /// sprites.
        /// </summary>
        public StopLight(Vector2 SpawnPosition, Room SpawnRoom, int direction = -1, int size = 1, bool gravity_affected = false) : 
            base(SpawnRoom,(size == 1 ? new Vector2(43, 235) : new Vector2(43, 390)),SpawnPosition,false)
        {
            // Stored negated, so the default direction of -1 yields LightDirection 1, the positive
            // direction.
            LightDirection = -1 * direction;
            lightstate = LightState.red;

            if (size == 1)
            {
                red = new Sprite(Red);
                orange = new Sprite(Orange);
                green = new Sprite(Green);
            }else
            {
                red = new Sprite(RedBig);
                orange = new Sprite(OrangeBig);
                green = new Sprite(GreenBig);

            }
            if (gravity_affected)
            {
                Gravity = 0.9f;
            }




           
            red.direction = LightDirection;
            green.direction = LightDirection;
            orange.direction = LightDirection;
            // Both sprite slots start on red, so the first Update sees no sprite change while the
            // light stays red.
            CurrentSprite = red;
            PreviousSprite = red;

            

            green_frames = 180;
            red_frames = 102;
            orange_frames = 60;

            // When Game1.GetBool returns true for 0.01f, the light uses a 60/60/0 timing, which
            // leaves orange shown for a single frame.
            if (Game1.GetBool(new Random(), 0.01f))
            {
                green_frames = 60;
                red_frames = 60;
                orange_frames = 0;
            }


            
        }

        public override void Update(GameTime gameTime, World world, Player player)
        {
            light_frames += 1;
            if(cooldown_frames > 0) { cooldown_frames -= 1; }

            


           // Saved before the state machine so the sprite comparison further down can detect a
           // state change on this frame.
           PreviousSprite = CurrentSprite;

         
            

            switch (lightstate) // Animation du clignotant
            {
                case LightState.red:

                    // Red lasts 181 frames, since the light turns green on the first frame where
                    // light_frames exceeds green_frames, 180. Green then lasts red_frames + 1, 103
                    // frames, and orange orange_frames + 1, 61, for a full cycle of 345 frames.
                    if (light_frames > green_frames) //Si on arrive à l'instant ou la lumiere passe au vert
                    {
                        lightstate = LightState.green;
                        light_frames = 0;
                        // The sound plays in the player's room or within 500 units of the player's
                        // feet, so a light in another room can still be heard nearby.
                        if (ObjectRoom == player.ObjectRoom || (FeetPosition - player.FeetPosition).Length() < 500) // si on est dans la même pièce
                        {
                            SoundEffectPlayer.Play(green_sound);
                        }


                    }
                    else
                    {
                        

                        // The product is positive only when the player moves along LightDirection,
                        // so a standing player never triggers a car. The player must also face
                        // that way or be rolling. The break skips the enemy scan for this frame.
                        if(Hurtbox.Contains(player.Hurtbox.Center) && cooldown_frames == 0 && player.Velocity.X * LightDirection > 0 &&
                            ( player.PlayerDirection == LightDirection || player.CurrentState == Player.PlayerState.roll))
                        {
                            ObjectRoom.NewStuff.Add(new Car(FeetPosition + new Vector2((LightDirection * 150), 0), ObjectRoom));
                            cooldown_frames = 40;
                            SoundEffectPlayer.Play(car_sound);
                            break;
                        }

                        // Enemies in every room are scanned, not only this one. The first match
                        // sets the cooldown, so later enemies fail the cooldown test and at most
                        // one car spawns per frame. Cars go into NewStuff rather than into the
                        // Stuff lists being walked.
                        foreach (Room room in world.Rooms)
                        {
                            foreach (PhysicalObject thing in room.Stuff)
                            {
                                if( thing is Ennemy && thing.Velocity.X * LightDirection > 0 && Hurtbox.Contains(thing.Hurtbox.Center) && cooldown_frames == 0)
                                {
                                    ObjectRoom.NewStuff.Add(new Car(FeetPosition + new Vector2((LightDirection * 150), 0), ObjectRoom)); ;
                                    cooldown_frames = 40;
                                    SoundEffectPlayer.Play(car_sound);
                                }
                            }
                        }

                        
                        
                        
                        


                    }

                    break;


                case LightState.orange:
                    // Orange returns to red and restarts the red count, playing the red sound
                    // under the same proximity rule used for green.
                    if (light_frames > orange_frames)
                    {
                        lightstate = LightState.red;
                        light_frames = 0;
                        if (ObjectRoom == player.ObjectRoom || (FeetPosition - player.FeetPosition).Length() < 500) // si on est dans la même pièce
                        {
                            SoundEffectPlayer.Play(red_sound);
                        }


                    }
                    break;
                case LightState.green:
                    // Green moves to orange without a sound.
                    if (light_frames > red_frames)
                    {
                        lightstate = LightState.orange;
                        light_frames = 0;
                    }
                    break;
            }

            // Picks the sprite after any transition, so the sprite matches the new state on the
            // same frame.
            switch (lightstate)
            {
                case LightState.red:
                    CurrentSprite = red;
                    break;
                case LightState.orange:
                    CurrentSprite = orange;
                    break;
                case LightState.green:
                    CurrentSprite = green;
                    break;
            }

                // The new state's sprite is reset only on the frame the state changes, before it
                // advances.
                if (PreviousSprite != CurrentSprite) { CurrentSprite.ResetAnimation(); }
                CurrentSprite.UpdateFrame(gameTime);
            
            base.Update(gameTime, world, player);
        }
        

        

        public override void Draw(SpriteBatch spriteBatch)
        {

            
            
            base.Draw(spriteBatch);
        }
    }
}

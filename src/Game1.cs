/*
 * Sets up a fullscreen game that draws at a fixed 1280x720 resolution scaled to fit the display,
 * and defines placeable furniture that draws shared sprites. Furniture keeps its sprites in static
 * fields; Game1.LoadContent fills them, along with every other subsystem's content, before
 * InitGame builds the player and world. Each Update reads touches once and hands them to the menu.
 * Gameplay (input, player, world, camera, HUD) only advances while the menu is closed, main or
 * gameover. Draw renders in several SpriteBatch passes that share one scale matrix, ending with a
 * flush of debug rectangles queued since the previous Draw.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

namespace MaskGame
{
    /// <summary>
    /// A decoration drawn at a position, using one of the shared static sprites below; many
    /// instances can reference the same Sprite.
    /// </summary>
    public class Furniture
    {
        /// <summary>
        /// Anchor handed to Sprite.DrawFromFeet in Draw, so it marks the feet point rather than the
        /// top-left corner.
        /// </summary>
        public Vector2 FeetPosition;
        public Sprite sprite;
        /// <summary>
        /// Stays null until Game1.LoadContent copies Menu.ElnevoFont into it, which happens after
        /// Menu.LoadContent.
        /// </summary>
        public static SpriteFont ElnevoFont;

        //electricity
        public static Sprite lab_shelf;
        public static Sprite lab_box;
        public static Sprite lab_shelf2;
        public static Sprite lab_shelf3;
        public static Sprite lab_shelf4;
        public static Sprite lab_shelf5;

        //pipes
        public static Sprite pipe_pipe;
        public static Sprite pipe_monitor;
        public static Sprite pipe_doublepipe;
        public static Sprite pipe_pipe2;
        public static Sprite pipe_pipe3;
        public static Sprite pipe_bubble;

        //plants
        public static Sprite plant_rose;
        public static Sprite plant_pot;
        public static Sprite plant_shelf;
        public static Sprite plant_pot2;
        public static Sprite plant_pot3;
        public static Sprite plant_pot4;
        public static Sprite plant_pot5;

        //tuto
        public static Sprite tuto_plush;
        public static Sprite tuto_head;
        public static Sprite tuto_pillow1;
        public static Sprite tuto_pillow2;
        public static Sprite tuto_pillow3;
        public static Sprite tuto_head2;
        public static Sprite tuto_bearmaskdisplay;

        //car
        public static Sprite car_bin;
        public static Sprite car_trash;
        public static Sprite car_horodateur;
        public static Sprite car_tire;
        public static Sprite car_car;
        public static Sprite car_post;
        public static Sprite car_tire2;
        public static Sprite car_special_arrow;

        //mess
        public static Sprite mess_tube;
        public static Sprite mess_flower;
        public static Sprite mess_shelf;
        public static Sprite mess_jarre;
        public static Sprite mess_phare;
        public static Sprite mess_machine;
        public static Sprite mess_pot;
        public static Sprite mess_arrow;
        public static Sprite mess_tube2;

        //panoramas
        public static Sprite pano_1;
        public static Sprite pano_pipe;
        public static Sprite pano_lab;
        public static Sprite pano_plant;
        public static Sprite pano_car;

        //japan
        public static Sprite japan_kano;
        public static Sprite japan_grue1;
        public static Sprite japan_grue2;
        public static Sprite japan_grue3;

        //utilities
        public static Sprite curved_arrow;
        public static Sprite curved_arrow_mirror;
        public static Sprite curved_bounce;

        //content

        public static void LoadContent(Microsoft.Xna.Framework.Content.ContentManager Content)
        {
            // Every sprite is built with the same arguments (1f, 1). This must run before any
            // static sprite is used, or the fields are still null. Field names do not always match
            // asset names: tuto_pillow1 loads "tuto_pillow", mess_tube loads "mess_pipe", and
            // car_special_arrow loads "car_SPECIAL".
            lab_shelf = new Sprite(Content.Load<Texture2D>("furniture/lab_shelf"), 1f, 1);
            lab_shelf2 = new Sprite(Content.Load<Texture2D>("furniture/lab_shelf2"), 1f, 1);
            lab_shelf3 = new Sprite(Content.Load<Texture2D>("furniture/lab_shelf3"), 1f, 1);
            lab_shelf4 = new Sprite(Content.Load<Texture2D>("furniture/lab_shelf4"), 1f, 1);
            lab_shelf5 = new Sprite(Content.Load<Texture2D>("furniture/lab_shelf5"), 1f, 1);
            lab_box = new Sprite(Content.Load<Texture2D>("furniture/lab_box"), 1f, 1);

            pipe_pipe = new Sprite(Content.Load<Texture2D>("furniture/pipe_pipe"), 1f, 1);
            pipe_monitor = new Sprite(Content.Load<Texture2D>("furniture/pipe_monitor"), 1f, 1);
            pipe_pipe2 = new Sprite(Content.Load<Texture2D>("furniture/pipe_pipe2"), 1f, 1);
            pipe_doublepipe = new Sprite(Content.Load<Texture2D>("furniture/pipe_doublepipe"), 1f, 1);
            pipe_pipe3 = new Sprite(Content.Load<Texture2D>("furniture/pipe_pipe3"), 1f, 1);
            pipe_bubble = new Sprite(Content.Load<Texture2D>("furniture/pipe_bubble"), 1f, 1);


            tuto_plush = new Sprite(Content.Load<Texture2D>("furniture/tuto_plush"), 1f, 1);
            tuto_head = new Sprite(Content.Load<Texture2D>("furniture/tuto_head"), 1f, 1);
            tuto_pillow1 = new Sprite(Content.Load<Texture2D>("furniture/tuto_pillow"), 1f, 1);
            tuto_pillow2 = new Sprite(Content.Load<Texture2D>("furniture/tuto_pillow2"), 1f, 1);
            tuto_head2 = new Sprite(Content.Load<Texture2D>("furniture/tuto_head2"), 1f, 1);
            tuto_pillow3 = new Sprite(Content.Load<Texture2D>("furniture/tuto_pillow3"), 1f, 1);
            tuto_bearmaskdisplay = new Sprite(Content.Load<Texture2D>("furniture/tuto_bearmaskdisplay"), 1f, 1);

            plant_rose = new Sprite(Content.Load<Texture2D>("furniture/plant_rose"), 1f, 1);
            plant_pot = new Sprite(Content.Load<Texture2D>("furniture/plant_pot"), 1f, 1);
            plant_pot2 = new Sprite(Content.Load<Texture2D>("furniture/plant_pot2"), 1f, 1);
            plant_pot3 = new Sprite(Content.Load<Texture2D>("furniture/plant_pot3"), 1f, 1);
            plant_pot4 = new Sprite(Content.Load<Texture2D>("furniture/plant_pot4"), 1f, 1);
            plant_pot5 = new Sprite(Content.Load<Texture2D>("furniture/plant_pot5"), 1f, 1);
            plant_shelf = new Sprite(Content.Load<Texture2D>("furniture/plant_shelf"), 1f, 1);

            car_bin = new Sprite(Content.Load<Texture2D>("furniture/car_bin"), 1f, 1);
            car_trash = new Sprite(Content.Load<Texture2D>("furniture/car_trash"), 1f, 1);
            car_horodateur = new Sprite(Content.Load<Texture2D>("furniture/car_horodateur"), 1f, 1);
            car_tire = new Sprite(Content.Load<Texture2D>("furniture/car_tire"), 1f, 1);
            car_car = new Sprite(Content.Load<Texture2D>("furniture/car_car"), 1f, 1);
            car_post = new Sprite(Content.Load<Texture2D>("furniture/car_post"), 1f, 1);
            car_tire2 = new Sprite(Content.Load<Texture2D>("furniture/car_tire2"), 1f, 1);
            car_special_arrow = new Sprite(Content.Load<Texture2D>("furniture/car_SPECIAL"), 1f, 1);
            

            mess_flower = new Sprite(Content.Load<Texture2D>("furniture/mess_flower"), 1f, 1);
            mess_tube = new Sprite(Content.Load<Texture2D>("furniture/mess_pipe"), 1f, 1);
            mess_tube2 = new Sprite(Content.Load<Texture2D>("furniture/mess_pipe2"), 1f, 1);
            mess_shelf = new Sprite(Content.Load<Texture2D>("furniture/mess_shelf"), 1f, 1);
            mess_phare = new Sprite(Content.Load<Texture2D>("furniture/mess_phare"), 1f, 1);
            mess_pot = new Sprite(Content.Load<Texture2D>("furniture/mess_pot"), 1f, 1);
            mess_arrow = new Sprite(Content.Load<Texture2D>("furniture/mess_arrow"), 1f, 1);
            mess_machine = new Sprite(Content.Load<Texture2D>("furniture/mess_machine"), 1f, 1);
            mess_jarre = new Sprite(Content.Load<Texture2D>("furniture/mess_jarre"), 1f, 1);

            pano_1 = new Sprite(Content.Load<Texture2D>("furniture/pano_1"), 1f, 1);
            pano_pipe = new Sprite(Content.Load<Texture2D>("furniture/pano_pipe"), 1f, 1);
            pano_lab = new Sprite(Content.Load<Texture2D>("furniture/pano_lab"), 1f, 1);
            pano_plant = new Sprite(Content.Load<Texture2D>("furniture/pano_plant"), 1f, 1);
            pano_car = new Sprite(Content.Load<Texture2D>("furniture/pano_car"), 1f, 1);

            // The three curved_* textures load from the content root, not from the furniture
            // folder.
            curved_arrow_mirror = new Sprite(Content.Load<Texture2D>("curved_arrow_mirror"), 1f, 1);
            curved_arrow = new Sprite(Content.Load<Texture2D>("curved_arrow"), 1f, 1);
            curved_bounce = new Sprite(Content.Load<Texture2D>("curved_bounce"), 1f, 1);

            japan_kano = new Sprite(Content.Load<Texture2D>("furniture/japan_kano"), 1f, 1);
            japan_grue1 = new Sprite(Content.Load<Texture2D>("furniture/japan_grue1"), 1f, 1);
            japan_grue2 = new Sprite(Content.Load<Texture2D>("furniture/japan_grue2"), 1f, 1);
            japan_grue3 = new Sprite(Content.Load<Texture2D>("furniture/japan_grue3"), 1f, 1);

        }
        /// <summary>
        /// Stores the sprite and anchor as given; no copy of the Sprite is made, so instances share
        /// it.
        /// </summary>
        public Furniture(Sprite sprite, Vector2 FeetPosition)
        {
            this.FeetPosition = FeetPosition;
            this.sprite = sprite;
        }
        /// <summary>
        /// Leaves sprite null, and the base Draw dereferences sprite, so a type built this way must
        /// assign sprite or override Draw.
        /// </summary>
        public Furniture(Vector2 FeetPosition)
        {
            this.FeetPosition = FeetPosition;
        }
        public Furniture(Sprite sprite, Vector2 FeetPosition, Color color)
        {
            this.FeetPosition = FeetPosition;
            this.sprite = sprite;
        }

        /// <summary>
        /// Virtual so derived furniture can replace the drawing; the base version passes 0 and 1f
        /// to DrawFromFeet.
        /// </summary>
        public virtual void Draw(SpriteBatch spriteBatch)
        {
            sprite.DrawFromFeet(spriteBatch, FeetPosition, 0, 1f);
        }
    }

    /// <summary>
    /// Runs the frame loop. Update drives the menu and the simulation from one touch snapshot, and
    /// Draw layers world, player body, mask, HUD, debug shapes, menu and FPS in separate batches.
    /// </summary>
    public class Game1 : Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        /// <summary>
        /// Static so the static drawing helpers can fall back to it when no texture is passed;
        /// loaded in LoadContent.
        /// </summary>
        private static Texture2D rectangle;
        /// <summary>
        /// Set when the menu has just closed and kept true until a frame arrives with no touches,
        /// so a finger still down from tapping the menu never reaches gameplay input.
        /// </summary>
        public static bool ignore_input;
        public Player player;
        World world;
        FrameCounter frameCounter;
        /// <summary>
        /// Recomputed from scratch every Update as the sum of Stuff counts over all rooms;
        /// ParticlesCount does the same for Particles.
        /// </summary>
        int EntityLoaded;
        int ParticlesCount;

        /// <summary>
        /// Incremented in Draw by ElapsedGameTime.Milliseconds, the whole-millisecond part of each
        /// frame's elapsed time.
        /// </summary>
        int totalGameTime;

        /// <summary>
        /// Counts consecutive frames whose rounded FPS was not 60, plus one grace frame; while
        /// nonzero, the red warning number is shown.
        /// </summary>
        int FramerateProblemFrames;

        /// <summary>
        /// Requests a 1280x720 fullscreen landscape back buffer. GlobalResizeRatio takes the larger
        /// of the two display-to-buffer ratios: a 1920x1080 display gives 1.5 on both axes, and a
        /// 2560x1080 display gives max(2, 1.5) = 2.
        /// </summary>
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.SupportedOrientations = Microsoft.Xna.Framework.DisplayOrientation.LandscapeLeft | Microsoft.Xna.Framework.DisplayOrientation.LandscapeRight;
            graphics.PreferMultiSampling = false;
            graphics.IsFullScreen = true;
            var ScreenWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
            var ScreenHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
            GlobalResizeRatio = Math.Max((float)ScreenWidth / graphics.PreferredBackBufferWidth, (float)ScreenHeight / graphics.PreferredBackBufferHeight);
        }

        /// <summary>
        /// Fits the largest 16:9 area inside the display. For a 2400x1080 display, Aspect1 =
        /// 2400*720/1280 = 1350, which is not below 1080, so the width becomes Aspect2 =
        /// 1080*1280/720 = 1920, giving 1920x1080. For 1280x1024, Aspect1 = 720 &lt; 1024, so the
        /// height becomes 720.
        /// </summary>
        protected override void Initialize()
        {
            frameCounter = new FrameCounter(2);
            float ScreenWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
            float ScreenHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
            float Aspect1 = ScreenWidth * graphics.PreferredBackBufferHeight / graphics.PreferredBackBufferWidth;
            float Aspect2 = ScreenHeight * graphics.PreferredBackBufferWidth / graphics.PreferredBackBufferHeight;
            if(Aspect1 < ScreenHeight)
            {
                ScreenHeight = Aspect1;
            }
            else
            {
                ScreenWidth = Aspect2;
                
            }
            // Input receives the fitted size, not the raw display size.
            Input.ReadScreenSize(new Vector2(ScreenWidth, ScreenHeight));
            float ScreenWidthRatio = ScreenWidth/graphics.PreferredBackBufferWidth;
            float ScreenHeightRatio = ScreenHeight/graphics.PreferredBackBufferHeight;
            // Scale only, with no translation, so 1280x720 drawing coordinates map onto the fitted
            // area starting at the screen's top-left; the 2400x1080 case gives a scale of 1.5 on
            // both axes.
            matrix = Matrix.CreateScale(ScreenWidthRatio, ScreenHeightRatio, 1);
            base.Initialize();
        }

        /// <summary>
        /// Order matters here. The save is read before its values are pushed into the menu controls
        /// and MediaPlayer. Menu.LoadContent must run before its font is shared with Furniture.
        /// InitGame needs all content loaded. The first tutorial starts only when tutorials_done is
        /// 0.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            Elnevo = Content.Load<SpriteFont>("Elnevo");
            rectangle = Content.Load<Texture2D>("rectangle");
            Save.GetSave();
            Ennemy.LoadContent(Content);
            JuiceParticle.LoadContent(Content);
            Bullet.bullet = new Sprite(Content.Load<Texture2D>("ennemies/bullet"), 1f, 1);
            Player.LoadContent(Content);
            PhysicalObject.LoadContent(Content);
            Furniture.LoadContent(Content);
            World.LoadContent(Content);
            HUD.LoadContent(Content);
            StopLight.LoadContent(Content);
            MusicManager.LoadContent(Content);
            Mask.LoadContent(Content);
            Menu.LoadContent(Content, this);
            Menu.sevolumeS.SetValue(Save.Instance.SEVolume);
            Menu.musicvolumeS.SetValue(Save.Instance.MusicVolume);
            Menu.FPSToggle.SetValue(Save.Instance.ShowFPS);
            Menu.VibrateToggle.SetValue(Save.Instance.EnableVibrations);
            MediaPlayer.Volume = Save.Instance.MusicVolume;
            Furniture.ElnevoFont = Menu.ElnevoFont;
            InitGame();
            if (Save.Instance.tutorials_done == 0)
            {
                PlayTuto(1);
            }
        }

        protected override void UnloadContent()
        {
            
        }
        /// <summary>
        /// The Back button exits immediately. Otherwise the touch state is sampled once and reused
        /// by the menu, the ignore_input check and Input.Update, so they all see the same frame.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                Exit();
            }
            touchCollection = TouchPanel.GetState();
            if (Menu.Update(gameTime, touchCollection))
            {
                // Whenever Menu.Update returns true, the player's MaskFall is triggered.
                player.MaskFall();
            }
            MusicManager.Update(player);
            VibrationManager.Update(gameTime);
            // True only on the frame where the menu state becomes closed while the previous state
            // was not closed.
            if(Menu.State == Menu.MenuState.closed && Menu.PreviousState != Menu.MenuState.closed)
            {
                ignore_input = true;
            }
            if(ignore_input)
            {
                // Stays set while any touch remains; the first empty touch frame releases it.
                ignore_input = touchCollection.Count != 0;
            }
            // Gameplay keeps running behind the main and gameover menus; any other menu state
            // freezes player, world, camera and HUD.
            if (Menu.State == Menu.MenuState.closed || Menu.State == Menu.MenuState.main || Menu.State == Menu.MenuState.gameover)
            {
                if(!ignore_input) {Input.Update(touchCollection); }
                // A dead player is no longer updated, but the world, camera and HUD still are.
                if (!player.death) { player.Update(gameTime, world, player); }
                world.Update(gameTime, player);
                Camera.Update(player, world);
                HUD.Update(gameTime, player, world);
            }
            SoundEffectPlayer.Update();
            frameCounter.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
            // Reset before summing so the counts reflect only the current frame's rooms.
            EntityLoaded = 0;
            ParticlesCount = 0;
            foreach (Room Room in world.Rooms)
            {
                EntityLoaded += Room.Stuff.Count;
                ParticlesCount += Room.Particles.Count;
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Each Begin uses the same scale matrix and LinearWrap sampling. BackToFront is used for
        /// the player body and the HUD so their draws sort by layer depth within that pass.
        /// Deferred passes draw in call order, and later passes land on top of earlier ones.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            totalGameTime += gameTime.ElapsedGameTime.Milliseconds;
            spriteBatch.Begin(SpriteSortMode.Deferred, null, SamplerState.LinearWrap, null, null, null, matrix);
            GraphicsDevice.Clear(Color.Black);
            world.Draw(spriteBatch);
            spriteBatch.End();
            spriteBatch.Begin(SpriteSortMode.BackToFront, null, SamplerState.LinearWrap, null, null, null, matrix);
            player.DrawBody(spriteBatch);
            spriteBatch.End();
            spriteBatch.Begin(SpriteSortMode.Deferred, null, SamplerState.LinearWrap, null, null, null, matrix);
            player.DrawMask(spriteBatch);
            spriteBatch.End();
            spriteBatch.Begin(SpriteSortMode.BackToFront, null, SamplerState.LinearWrap, null, null, null, matrix);
            HUD.Draw(spriteBatch);
            spriteBatch.End();
            spriteBatch.Begin(SpriteSortMode.Deferred, null, SamplerState.LinearWrap, null, null, null, matrix);
            // Rectangles queued through DrawRectangle(Rectangle), including those queued during
            // Update, are drawn here in half-transparent red. The list is then replaced, so each
            // queued rectangle appears in exactly one frame.
            foreach (Rectangle rectangle in RectangleToDrawList)
            {
                DrawRectangle(spriteBatch, rectangle, Color.Red * 0.5f);
            }
            RectangleToDrawList = new List<Rectangle>();
            
            
            
            // Drawn in the last pass so the menu covers the world, player and HUD.
            Menu.Draw(spriteBatch, world);
            if (Save.Instance.ShowFPS)
            {
                // FPS is the rounded-up inverse of this frame's elapsed seconds; the tiny added
                // constant prevents division by zero. For example, 0.0167 s gives 59.88, which
                // rounds up to 60.
                spriteBatch.DrawString(Elnevo, Convert.ToString(Math.Ceiling(1 / (gameTime.ElapsedGameTime.TotalSeconds + 0.000000000000001f))), new Vector2(1240, 0), Color.White);
                // A frame not at exactly 60 records its value and increments the counter. A frame
                // at 60 after one bad frame moves the counter from 1 to 2, and the next good frame
                // resets it to 0. A single bad frame therefore shows the red value on that frame
                // and the following one. All of this runs only while ShowFPS is on.
                if ((int)Math.Ceiling(1 / (gameTime.ElapsedGameTime.TotalSeconds + 0.000000000000001f)) != 60)
                {
                    BadFramerateRegister = (float)Math.Ceiling(1 / (gameTime.ElapsedGameTime.TotalSeconds + 0.000000000000001f));
                    FramerateProblemFrames++;
                }
                else if (FramerateProblemFrames < 2 && FramerateProblemFrames != 0)
                {
                    FramerateProblemFrames += 1;
                }
                else
                {
                    FramerateProblemFrames = 0;
                }
                if (FramerateProblemFrames != 0)
                {
                    spriteBatch.DrawString(Elnevo, Convert.ToString(BadFramerateRegister), new Vector2(1170, 0), Color.Red, 0f, Vector2.Zero, 2f, SpriteEffects.None, 0f);
                }
            }
            spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Builds a new player in room 0 with the bedrock theme, builds the world around that
        /// player, and recenters the camera. Calling it again discards the previous player and
        /// world.
        /// </summary>
        public void InitGame()
        {
            player = new Player(new Room(0, Room.Theme.bedrock));
            world = new World(player);
            Camera.Reset(player);
        }

        /// <summary>
        /// Closes the menu and rebuilds the menu components for the closed state before the world
        /// loads the tutorial.
        /// </summary>
        public void PlayTuto(int tutoID)
        {
            Menu.State = Menu.MenuState.closed;
            Menu.GetMenuComponents(Menu.State);
            world.LoadTuto(tutoID);
        }
        /// <summary>
        /// World-space helper: subtracts the camera's top-left and multiplies by Zoom to get screen
        /// coordinates. The source rectangle is offset by position modulo texture size and sized
        /// like the target, so with the wrap sampler the texture tiles in world space instead of
        /// stretching.
        /// </summary>
        public static void DrawRectangle(SpriteBatch spriteBatch, Rectangle rectangleToDraw, Color color, Texture2D texture = null)
        {
            if (texture == null)
            {
                texture = rectangle;
            }
            spriteBatch.Draw(texture, new Rectangle((int)((rectangleToDraw.X - Camera.TopLeftCameraPosition.X) * Camera.Zoom), (int)((rectangleToDraw.Y - (int)Camera.TopLeftCameraPosition.Y) * Camera.Zoom), (int)(rectangleToDraw.Width * Camera.Zoom), (int)(rectangleToDraw.Height * Camera.Zoom)), new Rectangle(rectangleToDraw.X % texture.Width, rectangleToDraw.Y % texture.Height, rectangleToDraw.Width, rectangleToDraw.Height), color);
        }
        /// <summary>
        /// Centers the scaled text on x = 640, the middle of the 1280-wide buffer, and on
        /// Y_Position vertically. A string measuring 200x40 at scale 2 is drawn from (440,
        /// Y_Position - 40).
        /// </summary>
        public static void StringCenterDraw(SpriteBatch spriteBatch, string str, SpriteFont font, float Y_Position, Color text_color, float scale)
        {
            spriteBatch.DrawString(font, str, (new Vector2(640, Y_Position)) - (font.MeasureString(str) * 0.5f * scale), text_color, 0, new Vector2(), scale, SpriteEffects.None, 0);
        }
        /// <summary>
        /// Queues a rectangle for the debug pass in Draw instead of drawing it now, so it can be
        /// called without a SpriteBatch, for example during Update.
        /// </summary>
        public static void DrawRectangle(Rectangle rectangleToDraw)
        {
            RectangleToDrawList.Add(rectangleToDraw);
        }
        /// <summary>
        /// Screen-space version of DrawRectangle: no camera offset or zoom, but the same tiled
        /// source rectangle.
        /// </summary>
        public static void DrawRectangleScreen(SpriteBatch spriteBatch, Rectangle rectangleToDraw, Color color, Texture2D texture = null)
        {
            if (texture == null)
            {
                texture = rectangle;
            }
            spriteBatch.Draw(texture, new Rectangle(rectangleToDraw.X, rectangleToDraw.Y, rectangleToDraw.Width, rectangleToDraw.Height), new Rectangle(rectangleToDraw.X % texture.Width, rectangleToDraw.Y % texture.Height, rectangleToDraw.Width, rectangleToDraw.Height), color);
        }
        /// <summary>
        /// Draws a 5x5 world-space square centered on the point and scaled by Zoom. The point (100,
        /// 50) with the camera at (0, 0) and zoom 2 gives the destination (195, 95, 10, 10).
        /// </summary>
        public static void DrawPoint(SpriteBatch spriteBatch, Vector2 PointToDraw, Color color, Texture2D texture = null)
        {
            if (texture == null)
            {
                texture = rectangle;
            }
            spriteBatch.Draw(texture, new Rectangle((int)((PointToDraw.X - 2.5f - Camera.TopLeftCameraPosition.X) * Camera.Zoom), (int)((PointToDraw.Y - 2.5f - (int)Camera.TopLeftCameraPosition.Y) * Camera.Zoom), (int)(5 * Camera.Zoom), (int)(5 * Camera.Zoom)), new Rectangle((int)PointToDraw.X % texture.Width, (int)PointToDraw.Y % texture.Height, 5, 5), color);
        }
        /// <param name="nb"> between 0 and 1, chances to get TRUE </param>
        public static bool GetBool(Random r, float nb)
        {
            // NextDouble returns values in [0, 1), so nb <= 0 always gives false and nb >= 1
            // always gives true; nb = 0.25 gives true about one call in four.
            return r.NextDouble() < nb;
        }

        /// <summary>
        /// Static so any code can queue debug shapes; it is emptied only by reassignment at the end
        /// of each Draw's debug pass.
        /// </summary>
        private static List<Rectangle> RectangleToDrawList = new List<Rectangle>();
        /// <summary>
        /// Set once in the constructor as the larger of the display's width and height ratios to
        /// 1280x720.
        /// </summary>
        public static float GlobalResizeRatio;
        /// <summary>
        /// Last FPS value that was not 60, shown in red while FramerateProblemFrames is nonzero.
        /// </summary>
        public static float BadFramerateRegister;

        /// <summary>
        /// Scale built in Initialize and passed to every SpriteBatch.Begin in Draw.
        /// </summary>
        private Matrix matrix;
        /// <summary>
        /// Sampled once at the start of each Update and shared by every touch consumer in that
        /// frame.
        /// </summary>
        private TouchCollection touchCollection;
        /// <summary>
        /// Font used for the FPS readout in Draw; loaded separately from Menu.ElnevoFont.
        /// </summary>
        private SpriteFont Elnevo;
    }
}

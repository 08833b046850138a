/*
 * Defines one level room: its solid ground rectangles, entrance and exit, camera anchors, objects
 * and decorative furniture, plus the theme textures shared by all rooms. The constructor builds a
 * room's layout at a local origin from its ID and then places furniture. SetEntrance later shifts
 * everything so the room continues from the previous room's exit, and Wall adds a closed white
 * filler room and a walled ledge on the left. LoadContent must run first, since it fills the
 * static sprites and the shared Random that construction uses. Each frame, Update steps particles
 * and objects and then applies queued additions and removals, while DrawBG, Draw and ColorDraw
 * paint the background, the ground and the contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MaskGame;
using Microsoft.Xna.Framework.Content;

namespace MaskGame
{
    public partial class Room
    {
        /// <summary>
        /// Theme ground textures, filled by LoadContent. GetFurniture hands one to each room,
        /// sharing the instance for some themes and copying it for others.
        /// </summary>
        public static Sprite regular_ground;
        public static Sprite lab_ground;
        public static Sprite bedrock_ground;
        public static Sprite tuto_ground;
        public static Sprite plant_ground;
        public static Sprite car_ground;
        public static Sprite white_ground;
        public static Sprite mess_ground;
        public static Sprite japan_ground;

        /// <summary>
        /// Background textures per theme, also filled by LoadContent and chosen in GetFurniture.
        /// DrawBG stretches the chosen one over the room.
        /// </summary>
        public static Sprite regular_background;
        public static Sprite lab_background;
        public static Sprite bedrock_background;
        public static Sprite tuto_background;
        public static Sprite plant_background;
        public static Sprite car_background;
        public static Sprite white_background;
        public static Sprite mess_background;
        public static Sprite japan_background;

        /// <summary>
        /// Furniture sprite pools per theme, drawn from at random by GetFurniture, so a sprite
        /// listed twice comes up twice as often. The bedrock theme uses no pool and white uses an
        /// empty one.
        /// </summary>
        public static List<Sprite> lab_furniture;
        public static List<Sprite> pipe_furniture;
        public static List<Sprite> tuto_furniture;
        public static List<Sprite> plant_furniture;
        public static List<Sprite> car_furniture;
        public static List<Sprite> mess_furniture;
        public static List<Sprite> japan_furniture;

        /// <summary>
        /// Per-room textures picked by GetFurniture from the theme. Draw and DrawBG need them set,
        /// and the constructor does this.
        /// </summary>
        Sprite ground_texture;
        Sprite background_texture;
        /// <summary>
        /// Chooses the layout in the constructor. Ranges of IDs share a biome layout, and a few
        /// exact IDs take precedence over those ranges.
        /// </summary>
        public int ID;
        /// <summary>
        /// TopBG is the higher of the entrance and exit Y values and HeightBG is the vertical gap
        /// between them. Only SetEntrance sets them, so they stay 0 for a room never placed that
        /// way.
        /// </summary>
        public int TopBG;
        public int HeightBG;
        /// <summary>
        /// Shared by all rooms and created only in LoadContent. GetFurniture uses it whenever a
        /// theme has furniture, so rooms must be built after LoadContent.
        /// </summary>
        internal static Random r;
        public bool AllowFreeCam = false;
        public float likeliness;
        /// <summary>
        /// Entrance and Exit are the floor-level points where this room joins its neighbours.
        /// SetEntrance adds the previous room's Exit to both, so consecutive rooms chain end to
        /// start.
        /// </summary>
        public Vector2 Entrance;
        public Vector2 Exit;
        public Vector2 Position;
        /// <summary>
        /// Points the camera follows through the room. When a layout gives none, the constructor
        /// uses Entrance then Exit.
        /// </summary>
        public List<Vector2> CameraAnchors;
        /// <summary>
        /// Solid rectangles in world units, with negative Y pointing up. A floor at y 0 has its top
        /// surface at 0 and extends 800 down.
        /// </summary>
        public List< Rectangle > Ground;
        public Theme theme;
        /// <summary>
        /// Live objects, updated and drawn each frame. Code running during Update must not change
        /// this list directly and goes through NewStuff and RemovedStuff instead.
        /// </summary>
        public List<PhysicalObject> Stuff;
        /// <summary>
        /// Decorative and text items, drawn with the background in DrawBG. They take no part in
        /// Update.
        /// </summary>
        public List<Furniture> furniture;
        /// <summary>
        /// Position of the room in the chain. SetEntrance sets it to the previous room's index plus
        /// one, and Wall gives its filler room -1.
        /// </summary>
        public int index;

        /// <summary>
        /// Neighbour links. SetEntrance reads PreviousRoom, which must already be set, and Wall
        /// creates a PreviousRoom whose NextRoom points back here.
        /// </summary>
        public Room PreviousRoom;
        public Room NextRoom;

        /// <summary>
        /// Queues filled while objects update. Update merges NewStuff into Stuff first and then
        /// removes RemovedStuff, so an object queued in both during one frame ends up gone.
        /// </summary>
        public List<PhysicalObject> NewStuff;
        public List<PhysicalObject> RemovedStuff;

        /// <summary>
        /// Objects handed over to the following room. That room's SetEntrance appends them to its
        /// Stuff at their current world positions and empties this list.
        /// </summary>
        public List<PhysicalObject> StuffToAddNextRoom;

        /// <summary>
        /// Particles update before Stuff and draw under it. They have a removal queue but no
        /// addition queue here.
        /// </summary>
        public List<PhysicalObject> Particles;
        public List<PhysicalObject> RemovedParticles;
        /// <summary>
        /// The furniture pool GetFurniture chose for this room's theme. It is null for bedrock.
        /// </summary>
        public List<Sprite> furnitureSpriteList;

        /// <summary>
        /// Builds room ID at the local origin: the entrance at (0, 0) on top of the floor, the ground
        /// the player crosses to the exit, the camera rail from entrance to exit, and its objects.
        /// </summary>
        public Room(int ID, Theme theme)
        {
            this.ID = ID;
            this.theme = theme;
            // Every collection starts empty, so each layout below only adds to it.
            Ground = new List<Rectangle>();
            CameraAnchors = new List<Vector2>();
            Stuff = new List<PhysicalObject>();
            furniture = new List<Furniture>();
            NewStuff = new List<PhysicalObject>();
            RemovedStuff = new List<PhysicalObject>();
            StuffToAddNextRoom = new List<PhysicalObject>();
            Particles = new List<PhysicalObject>();
            RemovedParticles = new List<PhysicalObject>();
            Entrance = new Vector2(0, 0);

            // Every floor is 800 deep; a wall is a floor standing on end. Objects stand on the
            // floor with their feet one unit above it.
            Exit = new Vector2(2400, 0);
            // Exact IDs come before the ranges, and a switch takes the first case that matches. So
            // 153 and 273 lie inside the lab and plant ranges yet get a bare floor, and the car
            // range's > bound leaves 300 to its own case.
            switch (ID)
            {
                case 1:
                    // The start room: two steps, 270 and 540 up, climb to the secret mask in the
                    // notch that Wall builds 800 up, left of the entrance.
                    Floor(0, 0, 2400);
                    // Each step is 40 thick. The upper one extends 200 left of the entrance,
                    // beneath the part Wall adds there.
                    Ground.Add(new Rectangle(300, -270, 300, 40));
                    Ground.Add(new Rectangle(-200, -540, 350, 40));
                    break;
                case 96:
                    // The white filler before the start room, closed on its left.
                    Floor(0, 0, 2000);
                    // A wall 400 thick, from 3000 up down to the floor's bottom at 800, closes the
                    // left end. Exit moves to 2000 to match the shorter floor, and Wall relies on
                    // this value when it places the room.
                    Ground.Add(new Rectangle(-400, -3000, 400, 3800));
                    Exit = new Vector2(2000, 0);
                    break;
                case 153:
                case 273:
                    Floor(0, 0, 2400);
                    break;
                case 300:
                    // The car biome opens on a traffic light: red sends a car at whoever crosses it.
                    Floor(0, 0, 2400);
                    // The light's feet sit at 0, the floor top itself, rather than 1 above it like
                    // the creatures.
                    Stuff.Add(new StopLight(new Vector2(1000, 0), this));
                    break;
                case 673:
                    Floor(0, 0, 2400);
                    furniture.Add(new TutorialText(Translator.Translate("the end"), new Vector2(300, -330)));
                    break;
                case 674:
                case 675:
                    // 674 offers the saber, 675 the shotgun.
                    Floor(0, 0, 2400);
                    // ID - 674 gives 0 or 1, which is the index passed to the stand.
                    Stuff.Add(new WeaponStand(new Vector2(1200, -100), this, ID - 674));
                    break;
                case 1001:
                    // Slug tutorial: move, jump onto a step and over a gap, then punch a bear
                    // and punch over two obstacles.
                    Entrance = new Vector2(-400, 0);
                    // A wall from 2000 up down to the floor bottom closes the left end, 400 left
                    // of the shifted entrance.
                    Ground.Add(new Rectangle(-800, -2000, 400, 2800));
                    // The first floor runs from -400 to 1900, with a step on it from 1300 to 1900
                    // and 150 high. The next floor starts at 2100, leaving a 200-wide gap.
                    Floor(-400, 0, 2300);
                    Ground.Add(new Rectangle(1300, -150, 600, 150));
                    Floor(2100, 0, 4500);
                    // Two obstacles, 60 and 260 high, stand on the second floor. The wall at 6200
                    // closes the right end, where Exit is set.
                    Ground.Add(new Rectangle(3900, -60, 80, 60));
                    Ground.Add(new Rectangle(4900, -260, 120, 260));
                    Ground.Add(new Rectangle(6200, -2000, 400, 2000));
                    Text("S_press_right", 0, -330);
                    Text("S_press_left", 600, -330);
                    Text("S_charge_jump", 1150, -330);
                    Text("S_air_control", 1800, -480);
                    Text("S_double_tap", 2500, -330);
                    Stuff.Add(new Bear(this, new Vector2(3100, -1)));
                    Text("S_attack_move", 3400, -330);
                    Text("S_attack_air", 4300, -330);
                    // The bloc fills the gap from 1900 to 2100, 300 below floor level. Its point
                    // lies on top of the step: the top is at -150, and feet one unit above give
                    // -151.
                    Stuff.Add(new RespawnBloc(new Rectangle(1900, 300, 200, 100), this, new Vector2(1600, -151)));
                    // Each tutorial's flag gets its own number: 1 here, 2 and 3 in the next two
                    // rooms.
                    Stuff.Add(new Flag(this, new Vector2(5700, 0), 1));
                    Exit = new Vector2(6200, 0);
                    // The anchors reach past both end walls, from -800 to 6600, instead of
                    // defaulting to Entrance and Exit.
                    CameraAnchors.Add(new Vector2(-800, 0));
                    CameraAnchors.Add(new Vector2(6600, 0));
                    break;
                case 1002:
                    // Human tutorial: walk, jump onto a block, punch bears, then cross a gap under
                    // a low ceiling that only a charged punch crosses, and kick down at a bear.
                    Entrance = new Vector2(-400, 0);
                    Ground.Add(new Rectangle(-800, -2000, 400, 2800));
                    // The first floor runs to 4500. The block on it spans 1600 to 2000 and is 250
                    // high.
                    Floor(-400, 0, 4900);
                    Ground.Add(new Rectangle(1600, -250, 400, 250));
                    // This mass reaches from 2000 up down to 220 above floor level over 4100 to
                    // 5550, forming the low ceiling. The second floor starts at 4950, 100 lower,
                    // leaving a gap from 4500 to 4950.
                    Ground.Add(new Rectangle(4100, -2000, 1450, 1780));
                    Floor(4950, 100, 2650);
                    Ground.Add(new Rectangle(7600, -2000, 400, 2900));
                    Text("H_move", 200, -330);
                    Text("H_charge_jump", 1000, -330);
                    Text("H_double_tap", 2300, -330);
                    Stuff.Add(new Bear(this, new Vector2(2900, -1)));
                    Text("H_wait_attack", 3200, -330);
                    Stuff.Add(new Bear(this, new Vector2(3800, -1)));
                    Text("H_special_cross", 4120, -200);
                    // The bloc spans exactly the 4500 to 4950 gap, 500 down. Its point (4250, -1)
                    // lies on the first floor just before the gap.
                    Stuff.Add(new RespawnBloc(new Rectangle(4500, 500, 450, 100), this, new Vector2(4250, -1)));
                    Text("H_air_attack", 5600, -230);
                    // y 99 puts the bear's feet one unit above the lower floor, whose top is at
                    // 100.
                    Stuff.Add(new Bear(this, new Vector2(6300, 99)));
                    Stuff.Add(new Flag(this, new Vector2(7100, 100), 2));
                    // The exit is at y 100, so the next room continues at the lower level.
                    Exit = new Vector2(7600, 100);
                    CameraAnchors.Add(new Vector2(-800, 0));
                    CameraAnchors.Add(new Vector2(8000, 100));
                    break;
                case 1003:
                    // Buff tutorial: punch a bear, jump onto a block and land beside a bear, roll,
                    // bounce over a low wall and roll into bears.
                    Entrance = new Vector2(-1600, 0);
                    Ground.Add(new Rectangle(-2000, -2000, 400, 2800));
                    // One floor from -1600 to 6000 carries a block 500 wide and 300 high at 500,
                    // and a low wall 120 high at 3200.
                    Floor(-1600, 0, 7600);
                    Ground.Add(new Rectangle(500, -300, 500, 300));
                    Ground.Add(new Rectangle(3200, -120, 80, 120));
                    Ground.Add(new Rectangle(6000, -2000, 400, 2000));
                    Text("B_attack", -1450, -330);
                    Stuff.Add(new Bear(this, new Vector2(-700, -1)));
                    Text("B_jump", -200, -330);
                    // This text sits above the block, whose top is at -300.
                    Text("B_land", 520, -620);
                    Stuff.Add(new Bear(this, new Vector2(1300, -1)));
                    Text("B_charge_attack", 1700, -330);
                    Text("B_bounce", 2500, -330);
                    Text("B_auto_attack", 3600, -330);
                    Stuff.Add(new Bear(this, new Vector2(4300, -1)));
                    Stuff.Add(new Bear(this, new Vector2(4600, -1)));
                    Stuff.Add(new Flag(this, new Vector2(5400, 0), 3));
                    Exit = new Vector2(6000, 0);
                    CameraAnchors.Add(new Vector2(-2000, 0));
                    CameraAnchors.Add(new Vector2(6400, 0));
                    break;
                case >= 130 and < 200:
                    // Lab: glass tubes to break or jump, a juice box and a gunner.
                    Floor(0, 0, 2400);
                    // Even IDs get a default tube and a ShootGuy, and odd IDs a tube built with
                    // the extra argument 2 and an EnnemyGuy. For example, 131 gets the latter
                    // pair. The second tube stands 60 to the right.
                    Stuff.Add(ID % 2 == 0 ? new Tube(new Vector2(800, -1), this) : new Tube(new Vector2(800, -1), this, 2));
                    Stuff.Add(new Tube(new Vector2(860, -1), this));
                    Stuff.Add(new JuiceBox(new Vector2(1400, -1), this));
                    Stuff.Add(ID % 2 == 0 ? new ShootGuy(new Vector2(2000, -1), this) : new EnnemyGuy(new Vector2(2000, -1), this));
                    break;
                case >= 250 and < 300:
                    // Plant: a flower throws the player up a step, where an animal waits.
                    Floor(0, 0, 1300);
                    Floor(1300, -300, 1100);
                    // The flower stands at 1100, 200 before the step. Its direction vector (0, -1)
                    // points straight up in these coordinates.
                    Stuff.Add(new Flower(new Vector2(1100, -8), this, new Vector2(0, -1)));
                    // Feet at -301 sit one unit above the upper floor.
                    Stuff.Add(ID % 2 == 0 ? new Dog(new Vector2(1900, -301), this) : new HeartGuy(new Vector2(1900, -301), this));
                    Exit = new Vector2(2400, -300);
                    break;
                case > 300 and < 400:
                    // Car: a traffic light and a walker it may send a car at.
                    Floor(0, 0, 2400);
                    // The same light as room 300, with a walker placed behind it.
                    Stuff.Add(new StopLight(new Vector2(1000, 0), this));
                    Stuff.Add(new EnnemyGuy(new Vector2(1800, -1), this));
                    break;
                case >= 400 and < 500:
                    // Mess: a bit of everything.
                    Floor(0, 0, 2400);
                    Stuff.Add(new EnnemyGuy(new Vector2(900, -1), this));
                    Stuff.Add(new JuiceBox(new Vector2(1100, -1), this));
                    Stuff.Add(new Tube(new Vector2(1300, -1), this));
                    Stuff.Add(new ShootGuy(new Vector2(1700, -1), this));
                    Stuff.Add(new HeartGuy(new Vector2(2100, -1), this));
                    break;
                // IDs 2 to 47 use ID % 6 to rotate through six setups. For example, 7 gives 1 (a
                // breakable wall and a dog), and 12 gives 0 (two tubes).
                case >= 2 and <= 47:
                    // Rooms of every biome, by turns: tubes, a dog behind a breakable wall, a
                    // walker, a walker guarding juice, a gunner, a charger.
                    Floor(0, 0, 2400);
                    switch (ID % 6)
                    {
                        case 0:
                            Stuff.Add(new Tube(new Vector2(1000, -1), this));
                            Stuff.Add(new Tube(new Vector2(1400, -1), this, 2));
                            break;
                        case 1:
                            // The wall is 80 wide and 150 high on the floor, 500 before the dog.
                            // It takes the texture loaded from texture/pipe_ground whatever the
                            // room's theme.
                            Stuff.Add(new BreakableWall(new Rectangle(1200, -150, 80, 150), regular_ground.Texture, this));
                            Stuff.Add(new Dog(new Vector2(1700, -1), this));
                            break;
                        case 2:
                            Stuff.Add(new EnnemyGuy(new Vector2(1400, -1), this));
                            break;
                        case 3:
                            Stuff.Add(new JuiceBox(new Vector2(1200, -1), this));
                            // This walker alone gets the extra true argument, next to the juice
                            // box at 1200.
                            Stuff.Add(new EnnemyGuy(new Vector2(1600, -1), this, true));
                            break;
                        case 4:
                            Stuff.Add(new ShootGuy(new Vector2(1700, -1), this));
                            break;
                        case 5:
                            Stuff.Add(new HeartGuy(new Vector2(1600, -1), this));
                            break;
                    }
                    break;
                default:
                    // Any other ID, including 0 and negative ones, gets a bare floor 2400 wide.
                    Floor(0, 0, 2400);
                    break;
            }

            // Only layouts that set no anchors get the default pair. They use Entrance and Exit as
            // already adjusted above, for example (0, 0) and (2400, -300) for a plant room.
            if (CameraAnchors.Count == 0)
            {
                CameraAnchors.Add(Entrance);
                CameraAnchors.Add(Exit);
            }
            // Furniture is placed now, in local coordinates, and SetEntrance later moves it with
            // everything else. This makes six attempts in the non-spread mode.
            GetFurniture(theme, 6);
        }

        /// <summary>
        /// Adds a floor from x to x + width with its top surface at y, always 800 deep. Floor(1300,
        /// -300, 1100) covers y -300 to 500.
        /// </summary>
        void Floor(int x, int y, int width)
        {
            Ground.Add(new Rectangle(x, y, width, 800));
        }

        /// <summary>
        /// Adds a tutorial text at (x, y), translated from key when the room is built.
        /// </summary>
        void Text(string key, int x, int y)
        {
            furniture.Add(new TutorialText(Translator.Translate(key), new Vector2(x, y)));
        }

        /// <summary>
        /// Loads every theme texture and builds the furniture pools from Furniture's static
        /// sprites. The lists take the values those fields hold at this moment, so Furniture's
        /// sprites must be assigned before this runs. It also creates the shared Random, so it must
        /// run before any Room is constructed.
        /// </summary>
        public static void LoadContent(ContentManager Content)
        {
            // The pipe theme's textures are stored under the regular names.
            regular_ground= new Sprite(Content.Load<Texture2D>("texture/pipe_ground"), 1, 1);
            regular_background = new Sprite(Content.Load<Texture2D>("texture/pipe_background"),1,1);

            pipe_furniture = new List<Sprite>() {Furniture.pipe_monitor, Furniture.pipe_pipe,Furniture.pipe_bubble,Furniture.pipe_doublepipe,Furniture.pipe_pipe2,Furniture.pipe_pipe3};
            lab_ground = new Sprite(Content.Load<Texture2D>("texture/lab_ground"),1,1);
            lab_background = new Sprite(Content.Load<Texture2D>("texture/ground_texture2"),1,1);
            lab_furniture= new List<Sprite>() { Furniture.lab_box, Furniture.lab_shelf,Furniture.lab_shelf2,Furniture.lab_shelf3,Furniture.lab_shelf4,Furniture.lab_shelf5 };

            plant_ground = new Sprite(Content.Load<Texture2D>("texture/plant_ground"), 1, 1);
            plant_background = new Sprite(Content.Load<Texture2D>("texture/plant_bg"), 1, 1);
            // plant_pot4 is listed twice, as is mess_machine below, which doubles their odds of
            // being picked.
            plant_furniture = new List<Sprite>() {Furniture.plant_pot, Furniture.plant_rose, Furniture.plant_shelf, Furniture.plant_pot2, Furniture.plant_pot3, Furniture.plant_pot4, Furniture.plant_pot4 };

            bedrock_ground = new Sprite(Content.Load<Texture2D>("texture/bedrock_ground"), 1, 1);
            bedrock_background = new Sprite(Content.Load<Texture2D>("texture/bedrock_background"), 1, 1);

            white_ground = new Sprite(Content.Load<Texture2D>("texture/white_ground"), 1, 1);
            white_background = new Sprite(Content.Load<Texture2D>("texture/white_background"), 1, 1);

            mess_ground = new Sprite(Content.Load<Texture2D>("texture/mess_ground"), 1, 1);
            mess_background = new Sprite(Content.Load<Texture2D>("texture/mess_background"), 1, 1);
            mess_furniture =  new List<Sprite>() { Furniture.mess_machine, Furniture.mess_jarre, Furniture.mess_shelf, Furniture.mess_flower, Furniture.mess_machine, Furniture.mess_tube, Furniture.mess_phare,Furniture.mess_tube2};

            tuto_ground = new Sprite(Content.Load<Texture2D>("texture/tuto_ground"), 1, 1);
            tuto_background = new Sprite(Content.Load<Texture2D>("texture/tuto_background"), 1, 1);
            tuto_furniture = new List<Sprite>() {Furniture.tuto_plush, Furniture.tuto_head,Furniture.tuto_pillow1,Furniture.tuto_pillow2 };

            car_ground = new Sprite(Content.Load<Texture2D>("texture/car_ground"), 1, 1);
            car_background = new Sprite(Content.Load<Texture2D>("texture/car_bg"), 1, 1);
            car_furniture = new List<Sprite>() { Furniture.car_bin, Furniture.car_horodateur,Furniture.car_tire, Furniture.car_trash, Furniture.car_car, Furniture.car_post, Furniture.car_tire2 };

            japan_ground = new Sprite(Content.Load<Texture2D>("texture/japan_ground"), 1, 1);
            japan_background = new Sprite(Content.Load<Texture2D>("texture/japan_bg"), 1, 1);
            japan_furniture = new List<Sprite> { Furniture.japan_kano, Furniture.japan_grue1, Furniture.japan_grue2, Furniture.japan_grue3 };
            r = new Random();
        }
        /// <summary>
        /// Steps particles, then objects, then applies the frame's queued changes: additions to
        /// Stuff first, then removals from Stuff, then removals from Particles. Changes requested
        /// during the loops must go through the queues, because altering Stuff or Particles inside
        /// these foreach loops would throw. The queues are replaced with fresh lists rather than
        /// cleared.
        /// </summary>
        public void Update(GameTime gameTime, World world, Player player)
        {
            foreach (PhysicalObject Particle in Particles)
            {
                Particle.Update(gameTime, world, player);
            }
            foreach (PhysicalObject p in Stuff)
            {
                p.Update(gameTime, world, player);
            }

            foreach (PhysicalObject add in NewStuff)
            {
                Stuff.Add(add);

            }
            NewStuff=new List<PhysicalObject>();
            foreach (PhysicalObject p in RemovedStuff)
            {
                Stuff.Remove(p);

            }
            RemovedStuff = new List<PhysicalObject>();

            foreach (PhysicalObject p in RemovedParticles)
            {
                Particles.Remove(p);
            }
            RemovedParticles = new List<PhysicalObject>();
        }
        /// <summary>
        /// Stretches the background over the room's width, from 4000 above its higher end to 1000
        /// below its lower end, then draws the furniture over it. For Entrance (2400, 0) and Exit
        /// (4800, -300), this gives x 2399, width 2401, y -4300 and height 5300. Starting one unit
        /// left and adding one to the width overlaps the neighbour by a column.
        /// </summary>
        public void DrawBG(SpriteBatch spriteBatch)
        {
            Rectangle background = new Rectangle((int)Entrance.X-1, TopBG-4000, (int)(this.Exit.X-this.Entrance.X+1), (HeightBG+3000)+2000);
            Game1.DrawRectangle(spriteBatch, background, Color.White, background_texture.Texture);
            foreach (Furniture f in furniture)
            {
                f.Draw(spriteBatch);
            }
        }
        /// <summary>
        /// Draws the ground black, then draws it again inset by 2 on every side with the theme
        /// texture, which leaves a 2-unit black border. The entrance and exit strips, particles and
        /// objects are drawn on top.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            List<Rectangle> actual_ground = new List<Rectangle>();
            foreach (Rectangle f in this.Ground)
            {
                Game1.DrawRectangle(spriteBatch, f, Color.Black);
            }
            foreach (Rectangle f in this.Ground)
            {
                // Rectangle is a struct, so Inflate changes only this loop copy, which is what
                // gets stored. Ground keeps its full size.
                f.Inflate(-2, -2);
                actual_ground.Add(f);
            }
            foreach (Rectangle f in actual_ground)
            {
                Game1.DrawRectangle(spriteBatch, f, Color.White, this.ground_texture.Texture);

            }
            // These strips paint the texture over the black border from Entrance.X - 1 to + 4 and
            // from Exit.X - 5 to + 1. They start 2 below the seam height, so floors meeting at a
            // room boundary show no dividing line while the top border stays visible.
            Rectangle entrance_strip = new Rectangle((int)(Entrance.X) - 1, (int)Entrance.Y+2, 5, 1000);
            Game1.DrawRectangle(spriteBatch, entrance_strip, Color.White, ground_texture.Texture);

            Rectangle exit_strip = new Rectangle((int)(this.Exit.X) - 5, (int)this.Exit.Y+2, 6, 1000);
            Game1.DrawRectangle(spriteBatch, exit_strip, Color.White, ground_texture.Texture);
            foreach(PhysicalObject Particle in Particles)
            {
                Particle.Draw(spriteBatch);
            }

            foreach (PhysicalObject p in Stuff)
            {
                p.Draw(spriteBatch);
            }
            // Objects queued this frame are drawn too, before Update merges them.
            foreach (PhysicalObject p in NewStuff)
            {
                p.Draw(spriteBatch);
            }
        }
        /// <summary>
        /// Fills every ground rectangle with one flat colour, with no texture or border.
        /// </summary>
        public void ColorDraw(SpriteBatch spriteBatch, Color color)
        {
            foreach (Rectangle f in this.Ground)
            {
                Game1.DrawRectangle(spriteBatch, f, color);

            }
        }
        public bool IsDark()
        {
            // Only the bedrock and pipe themes count as dark.
            if (this.theme== Room.Theme.bedrock|| this.theme == Room.Theme.pipe)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public int GetParticleType()
        {
            // Returns 0 for the same two themes IsDark accepts, 2 for plant and 1 for every other
            // theme.
            if (this.theme == Room.Theme.bedrock || this.theme == Room.Theme.pipe)
            {
                return 0;
            }
            else if (this.theme == Room.Theme.plant)
            {
                return 2;
            }
            else
            {
                return 1;
            }
        }
        /// <summary>
        /// Moves the room from its local origin to continue from PreviousRoom.Exit, which must be
        /// set first. Entrance, exit, ground, objects (with refreshed hurtboxes), furniture and
        /// anchors all get the same offset. A previous Exit of (2400, 0) and a bare room give
        /// Entrance (2400, 0) and Exit (4800, 0). It adds rather than sets, so a second call would
        /// shift the room again.
        /// </summary>
        public void SetEntrance()
        {
            this.Entrance += this.PreviousRoom.Exit;
            this.Exit += this.PreviousRoom.Exit;
           
            List<Rectangle> new_ground = new List<Rectangle>();
            // Offset acts on each struct's loop copy, so the shifted copies are gathered and
            // Ground is replaced afterwards.
            foreach (Rectangle r in this.Ground)
            {
                r.Offset(this.PreviousRoom.Exit);
                new_ground.Add(r);
            }
            foreach (PhysicalObject p in this.Stuff)
            {
                p.FeetPosition = p.FeetPosition + this.PreviousRoom.Exit;
                // The hurtbox is refreshed so collision follows the moved feet.
                p.UpdateHurtbox();
            }
            foreach (Furniture f in this.furniture)
            {
                f.FeetPosition+=this.PreviousRoom.Exit;
            }
            List<Vector2> actual_anchors = new List<Vector2>();
            foreach (Vector2 i in this.CameraAnchors)
            {
                actual_anchors.Add(i+this.PreviousRoom.Exit);
            }
            this.CameraAnchors=actual_anchors;
            this.Ground = new_ground;
            index = PreviousRoom.index+1;
            if (PreviousRoom != null)
            {
                // Handed-over objects are appended after the shift, so they keep their world
                // positions. Every object, old and new, is then told it belongs to this room.
                Stuff.AddRange(PreviousRoom.StuffToAddNextRoom);
                PreviousRoom.StuffToAddNextRoom.Clear();
                foreach (PhysicalObject add in Stuff)
                {
                    add.ObjectRoom = this;
                }

            }
            // Y grows downward, so Min gives the higher end. Entrance y 0 and Exit y -300 give
            // TopBG -300 and HeightBG 300.
            this.TopBG = (int)(Math.Min(this.Entrance.Y, this.Exit.Y));
            this.HeightBG = Math.Abs((int)Math.Max(this.Entrance.Y, this.Exit.Y) - (int)Math.Min(this.Entrance.Y, this.Exit.Y));
        }
        /// <summary>
        /// Closes the room's left side with solid mass, a breakable passage and a SecretMask. It
        /// then builds room 96 as PreviousRoom, positioned to end at the new entrance, and
        /// registers that room's ground with world.LoadedWorldHitbox. It uses Entrance as it
        /// stands, so the room should already be where it belongs.
        /// </summary>
        public void Wall(World world)
        {
            // Relative to the entrance, three pieces are added. First, a floor from 2000 left to
            // 10 right. Second, a block from 2000 to 200 left, spanning 800 to 200 above. Third, a
            // mass from 2000 to 400 left, from 3000 to 200 above. The block's right 200 sticks out
            // past the mass, making a ledge 800 up, and a passage 200 high runs beneath both along
            // the floor.
            this.Ground.Add(new Rectangle((int)Entrance.X - 2000, (int)Entrance.Y, 2010, 800));
            this.Ground.Add(new Rectangle((int)(Entrance.X - 1200)-800, (int)(Entrance.Y-800), 1800, 600));
            this.Ground.Add(new Rectangle((int)(Entrance.X - 1400)-600, (int)(Entrance.Y - 3000), 1600, 2800));
            // The mask stands 300 left of the entrance, 100 above that ledge. The breakable wall
            // spans 800 to 200 left and rises 300 from the floor, blocking the passage.
            this.Stuff.Add(new SecretMask(5, new Vector2(Entrance.X-300, (int)Entrance.Y - 900),this));
            this.Stuff.Add(new BreakableWall(new Rectangle((int)Entrance.X - 800, (int)(Entrance.Y - 300),600, 300), regular_ground.Texture,this));

            // The entrance moves to the far end of the new floor.
            this.Entrance = new Vector2(Entrance.X - 2000, Entrance.Y);
            this.PreviousRoom = new Room(96, Room.Theme.white);
            this.PreviousRoom.index = -1;

            // The offset lines the filler's exit up with the new entrance. Its Exit is (2000, 0),
            // so an entrance of (-2000, 0) gives an offset of (-4000, 0) and puts its floor at
            // -4000 to -2000.
            Vector2 Offset = (this.Entrance - this.PreviousRoom.Exit);

            List<Rectangle> new_ground = new List<Rectangle>();
            foreach(Rectangle r in this.PreviousRoom.Ground)
            {
                r.Offset(Offset);
                new_ground.Add(r);
            }
            this.PreviousRoom.Ground = new_ground;
            foreach(PhysicalObject p in this.PreviousRoom.Stuff)
            {
                p.FeetPosition += Offset;
            }
            // Set directly rather than through SetEntrance, so the filler keeps the index of -1
            // given above.
            this.PreviousRoom.Entrance = this.Entrance-new Vector2(2000, 0);
            this.PreviousRoom.Exit = this.Entrance;
            List<Vector2> actual_anchors = new List<Vector2>();
            foreach (Vector2 v in this.CameraAnchors)
            {
                // The filler's anchors are copied from this room's, shifted by the same offset and
                // moved 500 left and 300 up, then sorted by X. For a room whose entrance was at
                // (0, 0), (0, 0) and (2400, 0) become (-4500, -300) and (-2100, -300).
                actual_anchors.Add(v+Offset+new Vector2(-500, -300));
            }
            this.PreviousRoom.CameraAnchors = actual_anchors;
            this.PreviousRoom.CameraAnchors= this.PreviousRoom.CameraAnchors.OrderBy((Vector2 a) => { return a.X; }).ToList();
            this.PreviousRoom.NextRoom = this;
            foreach (Rectangle r in this.PreviousRoom.Ground)
            {
                // Only the filler's ground is registered here.
                world.LoadedWorldHitbox.Add(r);
            }

        }
        public Color GetThemeColor()
        {
            // lab, pipe and plant get their own tint, and every other theme gets white.
            switch(this.theme)
            {
                case Theme.lab:
                    return new Color(152, 218, 219);
                case Theme.pipe:
                    return new Color(117, 64, 196);
                case Theme.plant:
                    return new Color(109, 208, 136);
                default:
                    return Color.White;
            }
        }
        /// <summary>
        /// Sets the room's textures and furniture pool from the theme, then tries to place
        /// furniture on the ground without overlapping ground or other pieces. Without spread it
        /// makes number attempts, each on one suitable floor. With spread, each ground rectangle
        /// gets its own random number of attempts. Failed attempts are dropped, so fewer than
        /// number pieces may appear.
        /// </summary>
        public void GetFurniture( Theme theme,int number, bool spread=false)
        {
          switch (theme)
            {
                case Theme.lab:
                    this.ground_texture = Room.lab_ground;
                    this.background_texture = Room.lab_background;
                    this.furnitureSpriteList = Room.lab_furniture;
                    break;
                case Theme.pipe:
                    this.ground_texture = Room.regular_ground;
                    this.background_texture = Room.regular_background;
                    this.furnitureSpriteList = Room.pipe_furniture;
                    break;
                case Theme.bedrock:
                    // These themes get a new Sprite built from the static one, while the others
                    // share the static instance.
                    this.ground_texture = new Sprite(Room.bedrock_ground);
                    this.background_texture = new Sprite(Room.bedrock_background);
                    this.furnitureSpriteList =null;
                    break;
                case Theme.tuto:
                    this.ground_texture = new Sprite(Room.tuto_ground);
                    this.background_texture = new Sprite(Room.tuto_background);
                    this.furnitureSpriteList = Room.tuto_furniture;
                    break;
                case Theme.plant:
                    this.ground_texture = new Sprite(Room.plant_ground);
                    this.background_texture = new Sprite(Room.plant_background);
                    this.furnitureSpriteList = Room.plant_furniture;
                    break;
                case Theme.car:
                    this.ground_texture = new Sprite(Room.car_ground);
                    this.background_texture = new Sprite(Room.car_background);
                    this.furnitureSpriteList = Room.car_furniture;
                    break;
                case Theme.white:
                    this.ground_texture = Room.white_ground;
                    this.background_texture = Room.white_background;
                    // An empty pool, so the placement below does nothing.
                    this.furnitureSpriteList = new List<Sprite>() { };
                    break;
                case Theme.mess:
                    this.ground_texture = Room.mess_ground;
                    this.background_texture = Room.mess_background;
                    this.furnitureSpriteList = Room.mess_furniture;
                    break;
                case Theme.japan:
                    this.ground_texture = Room.japan_ground;
                    this.background_texture = Room.japan_background;
                    this.furnitureSpriteList = Room.japan_furniture;
                    break;

            }
            List<Rectangle> occupied_rectangles = new List<Rectangle>();
            // The occupied list starts with the ground. MonoGame's Intersects ignores rectangles
            // that only touch, so furniture whose bottom rests on a floor top still fits.
            occupied_rectangles.AddRange(Ground);
            
            if (this.furnitureSpriteList != null && this.furnitureSpriteList.Count > 0)
            {
                
                if (!spread)
                {
                    for (int i = 0; i < number; i++)
                    {
                        // Each attempt tries the layout's first rectangle before any random one.
                        Rectangle ground = this.Ground[0];
                        
                        Sprite furniture = this.furnitureSpriteList[r.Next(0, this.furnitureSpriteList.Count)];
                        int count = 0;
                        // A floor is rejected when its top is more than 1000 above the entrance,
                        // or when it is not at least 11 wider than the sprite. After 100
                        // rejections the attempt is skipped. The tutorials' end walls, with tops
                        // at -2000, never hold furniture here.
                        while (count< 100 && (ground.Y-this.Entrance.Y<-1000 || ground.Width<=furniture.frameWidth+10))
                        {
                            count ++;
                            ground = this.Ground[r.Next(0,this.Ground.Count)];
                        }
                        if (count < 100)
                        {
                            // Random.Next excludes its upper bound, so the centre lies between
                            // half a sprite width in from the left edge and just short of half a
                            // width from the right. The feet rest on the floor top.
                            Vector2 position = new Vector2(ground.X + r.Next(furniture.frameWidth / 2, ground.Width - furniture.frameWidth / 2), ground.Y);

                            // The hitbox rises frameHeight above the feet and is centred on them
                            // horizontally.
                            Rectangle hitbox = new Rectangle((int)position.X - furniture.frameWidth / 2, (int)position.Y - furniture.frameHeight, furniture.frameWidth, furniture.frameHeight);
                            bool overlaps = false;
                            foreach (Rectangle occupied in occupied_rectangles)
                            {
                                if (occupied.Intersects(hitbox))
                                {
                                    overlaps = true;
                                }
                            }

                            // Accepted pieces join the occupied list so later ones avoid them.
                            if (!overlaps)
                            {
                                this.furniture.Add(new Furniture(furniture, position));
                                occupied_rectangles.Add(hitbox);
                            }
                        }

                    }
                }
                else
                {
                    foreach(Rectangle ground in this.Ground)
                    {
                        // The nested Next biases the count toward small values. With 12 requested
                        // and 4 floors, the inner call gives 0 to 3, so m is 0 to 2 before being
                        // tripled, and each floor gets m placement attempts.
                        int m = r.Next(0, r.Next(0, number / this.Ground.Count + 1));
                        m *= 3;
                        int count = 0;

                        while (count < m)
                        {
                            Sprite furniture = this.furnitureSpriteList[r.Next(0, this.furnitureSpriteList.Count)];
                            // Only width is checked here. Unlike the other branch, floors of any
                            // height, walls included, may get furniture on their top surface.
                            if (ground.Width  > furniture.frameWidth)
                            {
                                Vector2 position = new Vector2(ground.X + r.Next(furniture.frameWidth / 2, ground.Width - furniture.frameWidth / 2), ground.Y);

                                Rectangle hitbox = new Rectangle((int)position.X - furniture.frameWidth / 2, (int)position.Y - furniture.frameHeight, furniture.frameWidth, furniture.frameHeight);
                                bool overlaps = false;
                                foreach (Rectangle occupied in occupied_rectangles)
                                {
                                    if (occupied.Intersects(hitbox))
                                    {
                                        overlaps = true;
                                    }
                                }

                                if (!overlaps)
                                {
                                    this.furniture.Add(new Furniture(furniture, position));
                                    occupied_rectangles.Add(hitbox);
                                }
                            }
                            // Every attempt counts, whether or not a piece was placed.
                            count++;
                        }
                    }
                }
                
            }
            
            

        }



    }
}

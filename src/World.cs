/*
 * Keeps a linked chain of rooms around the player and the ground rectangles that the collision
 * checks test against. Update moves the player's room pointer forward or back when their feet pass
 * the current room's Exit or Entrance. It creates a room only the first time the player reaches
 * one with no successor, and it loads and unloads ground so LoadedWorldHitbox holds at most three
 * rooms. RandomRoom picks each new room from the current index: first four biomes whose lengths
 * are drawn in the constructor, then fixed rooms at set indices, then mess rooms or a repeating
 * biome pattern. Draw and LoadTuto act on the player last stored by the constructor or Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace MaskGame
{
    public class World
    {

        public enum PlayState
        {
            tuto,
            game
        }

        public enum RunType
        {
            regular,
            pacifist,
            neutral
        }

        public static float gravity = 1f;

        /// <summary>
        /// Ground rectangles of the loaded rooms, the only geometry both CheckCollision overloads
        /// look at. Rectangle compares by value, so Contains/Remove match the first equal
        /// rectangle, whichever room it came from.
        /// </summary>
        public List<Rectangle> LoadedWorldHitbox;
        public static Sprite pipe_texture;
        /// <summary>
        /// One generator shared by the biome lengths, the weapon-room rolls and GetWeaponRoom's
        /// coin flip.
        /// </summary>
        Random r = new Random();
        /// <summary>
        /// While true, Update makes no room transitions. LoadTuto sets it and the constructor
        /// clears it.
        /// </summary>
        public bool is_tutorial;

        public RunType runType;

        public List<Room> Rooms = new List<Room>();
        public int GeneratedRooms = 2;
        public int KillCount = 0;
        public int InnocentHitCount = 0;
        /// <summary>
        /// Index of the last room in the four opening biomes. Below it RandomRoom follows the biome
        /// sequence, and from it on the special-index and endless rules apply.
        /// </summary>
        public int EndOfTraditionnalBiomes;

        /// <summary>
        /// The player stored at construction and on each Update while alive. Draw and LoadTuto read
        /// it, so Draw works before the first Update.
        /// </summary>
        Player saved_player;

        /// <summary>
        /// Filled once by AddRoomsToPool. RandomRoom calls Initialize with a difficulty and theme
        /// before each Next.
        /// </summary>
        private Pool room_pool;

        /// <summary>
        /// Running totals of BiomesLength, so entry i is the index where biome i ends.
        /// </summary>
        public List<int> CumulatedBiomesLength;
        public List<int> BiomesLength;
        /// <summary>
        /// Biome order, matched by position to BiomesLength and CumulatedBiomesLength.
        /// </summary>
        List<Room.Theme> BiomesList = new List<Room.Theme>() { Room.Theme.pipe, Room.Theme.lab, Room.Theme.plant, Room.Theme.car };
        /// <summary>
        /// Position in BiomesList of the biome now being generated. Only RandomRoom advances it, by
        /// at most one per call.
        /// </summary>
        int BiomeIndex = 0;

        /// <summary>
        /// Handles room transitions first, then rebuilds Rooms and updates the current room and its
        /// neighbours. The order matters because Rooms has to reflect the room the player ends up
        /// in.
        /// </summary>
        public void Update(GameTime gameTime, Player player)
        {
            // A dead player or the tutorial leaves the chain as it is, but the rooms below are
            // still updated.
            if(!player.death && !is_tutorial)
            {
                saved_player = player;
                // Moving forward: unload the room two behind, step into the next room, create its
                // successor if needed, then load that successor's ground.
                if (player.FeetPosition.X > player.ObjectRoom.Exit.X)
                {
                    if (player.ObjectRoom.PreviousRoom != null)
                    {
                        // The loop walks the room's Ground, not LoadedWorldHitbox, so removing
                        // inside it does not disturb the enumeration.
                        foreach (Rectangle rect in player.ObjectRoom.PreviousRoom.Ground)
                        {
                            if (LoadedWorldHitbox.Contains(rect))
                                LoadedWorldHitbox.Remove(rect);
                        }
                    }
                    player.ObjectRoom = player.ObjectRoom.NextRoom;
                    if(player.ObjectRoom.NextRoom == null)
                    {
                        // Rooms are created lazily. A room the player returns to keeps its
                        // NextRoom, so the same layout comes back. SetEntrance runs only after the
                        // back link is set.
                        player.ObjectRoom.NextRoom = RandomRoom(player);
                        player.ObjectRoom.NextRoom.PreviousRoom = player.ObjectRoom;
                        player.ObjectRoom.NextRoom.SetEntrance();
                        // When the room just entered is the last of the opening biomes, an arrow
                        // is added to the following room, placed at the Entrance of the room just
                        // entered.
                        if (player.ObjectRoom.index == EndOfTraditionnalBiomes)
                        {
                            player.ObjectRoom.NextRoom.furniture.Add(new Furniture(Furniture.car_special_arrow, player.ObjectRoom.Entrance));
                        }
                    }
                    // The room just entered already had its ground loaded as the previous next
                    // room, so only the new successor is added.
                    LoadedWorldHitbox.AddRange(player.ObjectRoom.NextRoom.Ground);
                }
                // Moving back mirrors the forward case: unload the next room, step back, and load
                // the new previous room if there is one.
                if (player.FeetPosition.X < player.ObjectRoom.Entrance.X)
                {
                    foreach(Rectangle rect in player.ObjectRoom.NextRoom.Ground)
                    {
                        if (LoadedWorldHitbox.Contains(rect))
                            LoadedWorldHitbox.Remove(rect);
                    }
                    player.ObjectRoom = player.ObjectRoom.PreviousRoom;
                    if(player.ObjectRoom.PreviousRoom != null)
                        LoadedWorldHitbox.AddRange(player.ObjectRoom.PreviousRoom.Ground);
                }
            }

            // Rebuilt every frame, so it always lists the current room and whichever neighbours
            // exist after any transition above.
            Rooms = new List<Room> { player.ObjectRoom };
            if (player.ObjectRoom.PreviousRoom != null)
                Rooms.Add(player.ObjectRoom.PreviousRoom);
            if(player.ObjectRoom.NextRoom != null)
                Rooms.Add(player.ObjectRoom.NextRoom);
            player.ObjectRoom.Update(gameTime, this, player);
            if (player.ObjectRoom.PreviousRoom != null)
                player.ObjectRoom.PreviousRoom.Update(gameTime, this, player);
            if(player.ObjectRoom.NextRoom != null)
                player.ObjectRoom.NextRoom.Update(gameTime, this, player);
        }

        /// <summary>
        /// Draws the four biome lengths, fills the pool, builds room 1 and its successor, loads
        /// both grounds and clears enemies from the first room. Next's upper bound is exclusive, so
        /// the first biome has 8–12 rooms and the others 13–16.
        /// </summary>
        public World(Player player)
        {
            BiomesLength = new List<int>() { r.Next(8, 13), r.Next(13,17), r.Next(13, 17), r.Next(13, 17) }; //longueur des 4 premiers biomes
            CumulatedBiomesLength = new List<int>();
            for (int i = 0; i < BiomesLength.Count; i++)
            {
                // For example, lengths 10, 14, 15, 13 give 10, 24, 39, 52.
                CumulatedBiomesLength.Add((i > 0 ? CumulatedBiomesLength[i - 1] : 0) + BiomesLength[i]);
            }
            foreach(int count in CumulatedBiomesLength)
                System.Console.WriteLine("BIOME CUMULE LONGUEUR" + count);
            // The sum of the four lengths, which ranges from 8+13·3 = 47 to 12+16·3 = 60.
            EndOfTraditionnalBiomes = CumulatedBiomesLength[CumulatedBiomesLength.Count-1];

            is_tutorial = false;

            saved_player = player;
            LoadedWorldHitbox = new List<Rectangle>();
            room_pool = new Pool();
            // Has to run before any Initialize or Next call, including the one RandomRoom makes a
            // few steps below.
            AddRoomsToPool(room_pool);

            //Initialize pool:
            room_pool.Initialize(0, Room.Theme.pipe, Room.Theme.plant, Room.Theme.lab);

            //Initialize the entire room thing
            player.ObjectRoom = new Room(1, Room.Theme.pipe);

            // RandomRoom reads this index and the room's theme, so ObjectRoom must be set up
            // before it is called.
            player.ObjectRoom.index = 1;
            player.ObjectRoom.NextRoom = RandomRoom(player);

            player.ObjectRoom.NextRoom.PreviousRoom = player.ObjectRoom;
            player.ObjectRoom.NextRoom.SetEntrance();

            player.ObjectRoom.Wall(this);
            LoadedWorldHitbox.AddRange(player.ObjectRoom.Ground);
            // Both rooms are loaded because, at start, the player has no previous room and the
            // next one is already linked.
            LoadedWorldHitbox.AddRange(player.ObjectRoom.NextRoom.Ground);

            Rooms = new List<Room> { player.ObjectRoom.NextRoom, player.ObjectRoom };

            //Remove ennemies from the first room
            foreach (PhysicalObject p in player.ObjectRoom.Stuff)
            {
                if (p is Ennemy)
                {
                    player.ObjectRoom.RemovedStuff.Add(p);
                }
            }
            foreach (PhysicalObject p in player.ObjectRoom.RemovedStuff)
            {
                player.ObjectRoom.Stuff.Remove(p);
            }
            // Resets the counters to zero for a new run.
            KillCount = 0;
            InnocentHitCount = 0;
        }

        /// <summary>
        /// Static, so the content loads once for every World. It also forwards the ContentManager
        /// to Room's own loading.
        /// </summary>
        public static void LoadContent(ContentManager Content)
        {
            pipe_texture = new Sprite(Content.Load<Texture2D>("texture/pipe_texture"), 1, 1);
            Room.LoadContent(Content);
        }

        /// <summary>
        /// All three backgrounds are drawn before any room's foreground, so a neighbour's
        /// background never covers the current room's contents at the edges. Each pass draws left
        /// to right: previous, current, next.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            if (saved_player.ObjectRoom.PreviousRoom != null)
                saved_player.ObjectRoom.PreviousRoom.DrawBG(spriteBatch);
            saved_player.ObjectRoom.DrawBG(spriteBatch);
            if (saved_player.ObjectRoom.NextRoom != null)
                saved_player.ObjectRoom.NextRoom.DrawBG(spriteBatch);
            if (saved_player.ObjectRoom.PreviousRoom != null)
                saved_player.ObjectRoom.PreviousRoom.Draw(spriteBatch);
            saved_player.ObjectRoom.Draw(spriteBatch);
            if (saved_player.ObjectRoom.NextRoom != null)
                saved_player.ObjectRoom.NextRoom.Draw(spriteBatch);
        }

        /// <summary>
        /// Registers each room id with its difficulty, weight and allowed themes, as the column
        /// header says. Ids 153 and 273 are not registered, and neither are 666–675 or 1001–1003.
        /// RandomRoom and LoadTuto build those directly by id.
        /// </summary>
        private void AddRoomsToPool(Pool pool)
        {
            //Multi Biome Rooms 001-
            /*---------------------| difficulty (0 to inf) | weight | biomes|-----------------------*/
            pool.addRoom(1, 0f, 1f  , Room.Theme.pipe, Room.Theme.plant, Room.Theme.lab    , Room.Theme.car);
            pool.addRoom(2, 0f, 1f  , Room.Theme.pipe, Room.Theme.plant, Room.Theme.lab    , Room.Theme.car);
            pool.addRoom(3, 1f, 1f  , Room.Theme.pipe, Room.Theme.plant, Room.Theme.lab    , Room.Theme.car);
            pool.addRoom(4, 2f, 1f  , Room.Theme.pipe, Room.Theme.plant, Room.Theme.lab    , Room.Theme.car);
            pool.addRoom(5, 3f, 1f  , Room.Theme.pipe, Room.Theme.plant                    , Room.Theme.car);
            pool.addRoom(6, 1f, 1f  , Room.Theme.pipe, Room.Theme.plant, Room.Theme.lab    , Room.Theme.car);
            pool.addRoom(7, 3f, 0.5f, Room.Theme.pipe, Room.Theme.plant                    , Room.Theme.car);
            pool.addRoom(8, 1f, 0.7f, Room.Theme.pipe, Room.Theme.plant, Room.Theme.lab    , Room.Theme.car);
            pool.addRoom(9, 1f, 1f  , Room.Theme.pipe, Room.Theme.plant, Room.Theme.lab    , Room.Theme.car);
            pool.addRoom(10, 3f, 0.75f, Room.Theme.pipe, Room.Theme.plant, Room.Theme.lab    , Room.Theme.car);
            pool.addRoom(11, 1f, 1f  , Room.Theme.pipe, Room.Theme.plant, Room.Theme.lab    , Room.Theme.car);
            pool.addRoom(12, 1f, 1f  , Room.Theme.pipe, Room.Theme.plant, Room.Theme.lab    , Room.Theme.car);
            pool.addRoom(13, 3f, 1f  , Room.Theme.pipe, Room.Theme.plant, Room.Theme.lab    , Room.Theme.car);
            pool.addRoom(14, 2f, 0.8f, Room.Theme.pipe, Room.Theme.plant, Room.Theme.lab    , Room.Theme.car);
            pool.addRoom(15, 3f, 1f  , Room.Theme.pipe, Room.Theme.plant, Room.Theme.lab    , Room.Theme.car);
            pool.addRoom(16, 4f, 0.8f, Room.Theme.pipe, Room.Theme.plant, Room.Theme.lab    , Room.Theme.car);
            pool.addRoom(17, 5f, 1f  , Room.Theme.pipe, Room.Theme.plant, Room.Theme.lab    , Room.Theme.car);
            pool.addRoom(18, 0f, 1f  , Room.Theme.pipe, Room.Theme.plant, Room.Theme.lab    , Room.Theme.car);
            pool.addRoom(19, 3f, 1f  , Room.Theme.pipe, Room.Theme.plant, Room.Theme.lab    , Room.Theme.car);               
            pool.addRoom(20, 3f, 1f  , Room.Theme.pipe, Room.Theme.plant, Room.Theme.lab    , Room.Theme.car);
            pool.addRoom(21, 3f, 0.1f  ,Room.Theme.pipe, Room.Theme.plant                    , Room.Theme.car);
            pool.addRoom(22, 3f, 0.01f ,Room.Theme.pipe                                      , Room.Theme.car);
            pool.addRoom(23, 5.5f, 1f, Room.Theme.pipe, Room.Theme.plant, Room.Theme.lab    , Room.Theme.car);
            pool.addRoom(24, 5.5f, 1f, Room.Theme.pipe, Room.Theme.plant, Room.Theme.lab    , Room.Theme.car);
            pool.addRoom(25, 2.2f, 0.5f, Room.Theme.pipe);
            pool.addRoom(26, 4f, 1f, Room.Theme.pipe,       Room.Theme.plant, Room.Theme.lab,      Room.Theme.car);
            pool.addRoom(27, 5f, 1f, Room.Theme.pipe,       Room.Theme.plant, Room.Theme.lab,      Room.Theme.car);
            pool.addRoom(28, 3f, 1f, Room.Theme.pipe,       Room.Theme.plant, Room.Theme.lab,      Room.Theme.car);
            pool.addRoom(29, 3.2f, 1f, Room.Theme.pipe,     Room.Theme.plant, Room.Theme.lab,      Room.Theme.car);
            pool.addRoom(30, 2.5f, 0.5f, Room.Theme.pipe,   Room.Theme.plant, Room.Theme.lab,      Room.Theme.car);
            pool.addRoom(31, 3f, 1f, Room.Theme.pipe,       Room.Theme.plant, Room.Theme.lab,      Room.Theme.car);
            pool.addRoom(32, 6f,0.6f, Room.Theme.pipe,      Room.Theme.plant, Room.Theme.lab,      Room.Theme.car);
            pool.addRoom(33, 2.5f,0.5f, Room.Theme.pipe,    Room.Theme.plant, Room.Theme.lab,      Room.Theme.car);
            pool.addRoom(34, 3f,0.01f, Room.Theme.pipe);
            pool.addRoom(35, 2.5f,1f, Room.Theme.pipe,      Room.Theme.plant, Room.Theme.lab,      Room.Theme.car);
            pool.addRoom(36, 4.5f, 1f, Room.Theme.pipe,     Room.Theme.plant, Room.Theme.lab,      Room.Theme.car);
            pool.addRoom(37, 3f, .8f, Room.Theme.pipe,      Room.Theme.plant, Room.Theme.lab,      Room.Theme.car);
            pool.addRoom(38, 3f, .25f, Room.Theme.pipe,     Room.Theme.plant, Room.Theme.lab,      Room.Theme.car);
            pool.addRoom(39, 1.5f, .4f, Room.Theme.pipe,    Room.Theme.plant, Room.Theme.lab,      Room.Theme.car);
            pool.addRoom(40, 4.5f, 1f, Room.Theme.pipe,     Room.Theme.plant, Room.Theme.lab,      Room.Theme.car);
            pool.addRoom(41, 3f, .8f, Room.Theme.pipe,      Room.Theme.plant, Room.Theme.lab,      Room.Theme.car);

            pool.addRoom(42, 2.5f, .5f, Room.Theme.pipe, Room.Theme.plant, Room.Theme.lab, Room.Theme.car);
            pool.addRoom(43, 2.5f, .7f, Room.Theme.pipe, Room.Theme.plant, Room.Theme.lab, Room.Theme.car);
            pool.addRoom(44, 4.5f, .7f, Room.Theme.pipe, Room.Theme.plant, Room.Theme.lab, Room.Theme.car);
            pool.addRoom(45, 3f, .5f, Room.Theme.pipe, Room.Theme.plant, Room.Theme.lab, Room.Theme.car);
            pool.addRoom(46, 5f, .5f, Room.Theme.pipe, Room.Theme.plant, Room.Theme.lab, Room.Theme.car);
            pool.addRoom(47,5f, .05f, Room.Theme.pipe, Room.Theme.plant, Room.Theme.lab, Room.Theme.car);

            //--Lab rooms 100-199
            pool.addRoom(130, 2f,30f, Room.Theme.lab);
            pool.addRoom(131, 2.5f,30f, Room.Theme.lab);
            pool.addRoom(132, 3f, 30f, Room.Theme.lab);
            pool.addRoom(133, 3f, 20f, Room.Theme.lab);
            pool.addRoom(134, 2f, 10f, Room.Theme.lab);
            pool.addRoom(135, 3f, 15f, Room.Theme.lab);
            pool.addRoom(136, 3f, 30f, Room.Theme.lab);
            pool.addRoom(137, 2.8f, 30f, Room.Theme.lab);
            pool.addRoom(138, 4f, 30f, Room.Theme.lab);
            pool.addRoom(139, 2.5f, 30f, Room.Theme.lab);
            pool.addRoom(140, 2.5f, 35f, Room.Theme.lab);
            pool.addRoom(141, 2.5f, 30f, Room.Theme.lab);
            pool.addRoom(142, 2.2f, 30f, Room.Theme.lab);
            pool.addRoom(143, 2.7f, 15f, Room.Theme.lab);
            pool.addRoom(144, 5f, 30f, Room.Theme.lab);
            pool.addRoom(145, 5f, 30f, Room.Theme.lab);
            pool.addRoom(146, 4f, 20f, Room.Theme.lab);
            pool.addRoom(147, 5f, 30f, Room.Theme.lab);
            pool.addRoom(148, 5.5f, 15f, Room.Theme.lab);
            pool.addRoom(149, 3.5f, 3f, Room.Theme.lab);
            pool.addRoom(150, 4.5f, 30f, Room.Theme.lab);
            pool.addRoom(151, 2.2f, 20f, Room.Theme.lab);
            pool.addRoom(152, 3f, 10f, Room.Theme.lab);
            //153 - Mix room for end of biome
            pool.addRoom(154, 4f, 30f, Room.Theme.lab);
            pool.addRoom(155, 4f, 30f, Room.Theme.lab);
            pool.addRoom(156, 2f, 30f, Room.Theme.lab);
            pool.addRoom(157, 2.7f, 20f, Room.Theme.lab);
            pool.addRoom(158, 3.5f, 15f, Room.Theme.lab);
            pool.addRoom(159, 7f, 6f, Room.Theme.lab);
            pool.addRoom(160, 5.5f, 4f, Room.Theme.lab);
            pool.addRoom(161, 2.8f, 30f, Room.Theme.lab);
            pool.addRoom(162, 3f, 20f, Room.Theme.lab);
            pool.addRoom(163, 3.3f, 20f, Room.Theme.lab);


            //--Plant rooms 200-299
            pool.addRoom(250, 3f,30f, Room.Theme.plant);
            pool.addRoom(251, 3f,30f, Room.Theme.plant);
            pool.addRoom(252, 3.2f,30f, Room.Theme.plant);
            pool.addRoom(253, 3.5f,20f, Room.Theme.plant);
            pool.addRoom(254, 2.5f, 30f, Room.Theme.plant);
            pool.addRoom(255, 2.2f, 30f, Room.Theme.plant);
            pool.addRoom(256, 3f, 30f, Room.Theme.plant);
            pool.addRoom(257, 4.8f, 15f, Room.Theme.plant);
            pool.addRoom(258, 3.5f, 20f, Room.Theme.plant);
            pool.addRoom(259, 3.2f, 20f, Room.Theme.plant);
            pool.addRoom(260, 2f, 30f, Room.Theme.plant);
            pool.addRoom(261, 2.5f, 20f, Room.Theme.plant);
            pool.addRoom(262, 4f, 30f, Room.Theme.plant);
            pool.addRoom(263, 4f, 30f, Room.Theme.plant);
            pool.addRoom(264, 5f, 30f, Room.Theme.plant);
            pool.addRoom(265, 5f, 30f, Room.Theme.plant);
            pool.addRoom(266, 2.2f, 30f, Room.Theme.plant);
            pool.addRoom(268, 3.5f, 30f, Room.Theme.plant);
            pool.addRoom(269, 3.2f, 30f, Room.Theme.plant);
            pool.addRoom(270, 2.2f, 30f, Room.Theme.plant);
            pool.addRoom(271, 3.5f, 4f, Room.Theme.plant);
            pool.addRoom(272, 2.8f, 30f, Room.Theme.plant);
            //273: indice dernier niveau
            pool.addRoom(274, 3.5f, 30f, Room.Theme.plant);
            pool.addRoom(275, 4.5f, 30f, Room.Theme.plant);
            pool.addRoom(276, 2.6f, 32f, Room.Theme.plant);
            pool.addRoom(277, 3f, 4f, Room.Theme.plant);
            pool.addRoom(278, 3f, 8f, Room.Theme.plant);
            pool.addRoom(279, 3f, 30f, Room.Theme.plant);
            pool.addRoom(280, 4.3f, 6f, Room.Theme.plant);

            //Car
            pool.addRoom(300, 0f, 10f, Room.Theme.car);
            pool.addRoom(301, 2.5f, 30f, Room.Theme.car);
            pool.addRoom(302, 1f, 30f, Room.Theme.car);
            pool.addRoom(303, 3f, 30f, Room.Theme.car);
            pool.addRoom(304, 2f, 30f, Room.Theme.car);
            pool.addRoom(305, 2f, 30f, Room.Theme.car);
            pool.addRoom(306, 3f, 30f, Room.Theme.car);
            pool.addRoom(307, 2f, 30f, Room.Theme.car);
            pool.addRoom(308, 2.5f, 30f, Room.Theme.car);
            pool.addRoom(309, 3f, 30f, Room.Theme.car);
            pool.addRoom(310, 3.5f, 6f, Room.Theme.car);
            pool.addRoom(311, 4.5f, 25f, Room.Theme.car);
            pool.addRoom(312, 2f, 6f, Room.Theme.car);
            pool.addRoom(313, 4f, 30f, Room.Theme.car);
            pool.addRoom(314, 4.8f, 15f, Room.Theme.car);
            pool.addRoom(315, 3.2f, 30f, Room.Theme.car);
            pool.addRoom(316, 3.2f, 30f, Room.Theme.car);
            //317: indice dernier niveau
            pool.addRoom(318, 3.8f, 6f, Room.Theme.car);
            pool.addRoom(319, 3f, 6f, Room.Theme.car);


            // Mess-theme rooms, which RandomRoom requests only in the endless stretch.
            pool.addRoom(401, 2f, 30f, Room.Theme.mess);
            pool.addRoom(402, 6f, 30f, Room.Theme.mess);
            pool.addRoom(403, 5f, 30f, Room.Theme.mess);
            pool.addRoom(405, 2f, 30f, Room.Theme.mess);
            pool.addRoom(406, 4f, 30f, Room.Theme.mess);
            pool.addRoom(407, 2.5f, 30f, Room.Theme.mess);
            pool.addRoom(408, 2.8f, 30f, Room.Theme.mess);
            pool.addRoom(409, 3.2f, 30f, Room.Theme.mess);
            pool.addRoom(410, 2.5f, 30f, Room.Theme.mess);
            pool.addRoom(411, 2.2f, 75f, Room.Theme.mess);
            pool.addRoom(412, 5f, 30f, Room.Theme.mess);
            pool.addRoom(413, 2f, 30f, Room.Theme.mess);
            pool.addRoom(414, 3f, 30f, Room.Theme.mess);
            pool.addRoom(415, 3f, 30f, Room.Theme.mess);
            pool.addRoom(416, 2.5f, 40f, Room.Theme.mess);
            pool.addRoom(417, 3f, 30f, Room.Theme.mess);
            pool.addRoom(418, 2.5f, 30f, Room.Theme.mess);
            pool.addRoom(419, 3.8f, 30f, Room.Theme.mess);
            pool.addRoom(420, 2.2f, 30f, Room.Theme.mess);


            // Extra entries for pipe, lab, plant and car, added after the main blocks.
            pool.addRoom(99, 4.5f,0.05f, Room.Theme.pipe);
            pool.addRoom(98, 4f, 0.4f, Room.Theme.pipe, Room.Theme.lab, Room.Theme.car);
            pool.addRoom(97, 4f, 0.4f, Room.Theme.pipe, Room.Theme.lab, Room.Theme.car);
            pool.addRoom(95, 5f, 0.4f, Room.Theme.pipe, Room.Theme.plant, Room.Theme.lab, Room.Theme.car);
            pool.addRoom(317, 4f, 6f, Room.Theme.car);
            pool.addRoom(199, 4.5f, 1.5f, Room.Theme.lab);
            pool.addRoom(298, 4.5f, 8f, Room.Theme.plant);
            pool.addRoom(299, 4f, 1.5f, Room.Theme.plant);
            pool.addRoom(399, 4f, 1.1999999f, Room.Theme.car);
            //--Rooms 400-499


            pool.addRoom(404, 1.8f, 20f, Room.Theme.mess);
        }

        /// <summary>
        /// Builds the successor for the player's current room from that room's index and theme.
        /// Cases are checked in order: opening biomes, fixed special indices, the random weapon
        /// room, then mess or cycling biomes. Apart from the car-entry shortcut, every path also
        /// gets the signpost and high-score checks at the end.
        /// </summary>
        public Room RandomRoom(Player player)
        {
            Room room;
            if (player.ObjectRoom.index < EndOfTraditionnalBiomes)
            {
                Room.Theme biome = Room.Theme.pipe;
                // The index where the current biome ends, which equals
                // CumulatedBiomesLength[BiomeIndex]. With lengths 10, 14, … and BiomeIndex 0 it is
                // 10, so when the current room is 11 the biome moves to lab.
                int biome_end = (BiomeIndex == 0 ? 0 : CumulatedBiomesLength[(BiomeIndex - 1) % BiomesLength.Count]) + BiomesLength[BiomeIndex % BiomesLength.Count];
                if (player.ObjectRoom.index > biome_end) { 

                    BiomeIndex++;
                }
                // Keeps BiomeIndex inside the four-entry BiomesList.
                BiomeIndex %= BiomesList.Count;
                biome = BiomesList[BiomeIndex];
                // The first room of the car biome is always fixed room 300. Returning here skips
                // the pool draw, signpost and high-score steps below.
                if (biome == Room.Theme.car && player.ObjectRoom.theme != Room.Theme.car)
                {
                    return new Room(300, Room.Theme.car);
                }

                // first_room and last_room are the cumulative room indices bounding the current
                // biome.
                int first_room = CumulatedBiomesLength[BiomeIndex] - BiomesLength[BiomeIndex];
                int last_room = CumulatedBiomesLength[BiomeIndex];



                // Difficulty rises linearly from about 1 at the first room of a biome to about 6
                // at its last. With first_room 10, last_room 24 and index 17 it gives 5 * 6 / 14
                // + 1, about 3.14.
                float difficulty = 5f * (player.ObjectRoom.index - 1 - first_room) / (last_room - first_room) +1 ;
                // The pool is narrowed to this single biome and difficulty for every pick.
                room_pool.Initialize(difficulty, biome);
                int index = room_pool.Next();
                // While the player lacks the saber or the shotgun, each room has a 1-in-220 chance
                // of becoming a weapon room. The index drawn above is then dropped.
                if ((!player.has_saber || !player.has_shotgun) && r.NextDouble() <= 1/220f)
                    room = GetWeaponRoom(player);
                else
                    room = new Room(index, biome);
            }
            else if (player.ObjectRoom.index == 99)
            {
                room = new Room(153, Room.Theme.lab);
            }
            else if(player.ObjectRoom.index == 199)
            {
                room = new Room(666, Room.Theme.bedrock);
            }
            else if (player.ObjectRoom.index == 299)
            {
                room = new Room(273, Room.Theme.plant);
            }
            else if(player.ObjectRoom.index == 399)
            {
                room = new Room(667, Room.Theme.pipe);
            }
            else if (player.ObjectRoom.index == 499)
            {
                room = new Room(668, Room.Theme.car);
            }
            else if (player.ObjectRoom.index == 599)
            {
                room = new Room(669, Room.Theme.bedrock);
            }
            else if (player.ObjectRoom.index == 699)
            {
                room = new Room(670, Room.Theme.car);
            }
            else if (player.ObjectRoom.index == 799)
            {
                room = new Room(671, Room.Theme.pipe);
            }
            else if(player.ObjectRoom.index >= 899 && player.ObjectRoom.index < 920)
            {
                // Room 672 repeats for current indices 899–919, pipe after odd indices and plant
                // after even ones: 899 gives pipe and 900 gives plant.
                room = new Room(672, player.ObjectRoom.index % 2 == 1 ? Room.Theme.pipe : Room.Theme.plant);
            }
            else if(player.ObjectRoom.index == 999)
            {
                room = new Room(673, Room.Theme.tuto);
            }
            else if ((!player.has_saber || !player.has_shotgun) && r.NextDouble() <= 1 / 200f)
            {
                room = GetWeaponRoom(player);
            }
            else
            {
                // More than five rooms past the opening biomes, a mess room comes when the index
                // is a multiple of 9 or ends in 49, 50 or 51. For example, 108 qualifies because
                // 108 % 9 == 0.
                if (player.ObjectRoom.index > EndOfTraditionnalBiomes + 5 && (player.ObjectRoom.index % 9 == 0 || (48 < player.ObjectRoom.index % 100 && player.ObjectRoom.index % 100 < 52)))
                {
                    // Difficulty grows with the index, so 108 gives 4.32.
                    float difficulty = player.ObjectRoom.index / 25f;
                    room_pool.Initialize(difficulty, Room.Theme.mess);
                    room = new Room(room_pool.Next(), Room.Theme.mess);
                }
                else {
                    Room.Theme biome = Room.Theme.pipe;
                    // One tenth of the index, capped at 1000, which is reached at index 10000.
                    // Index 70 gives 7.
                    float difficulty = Math.Min(player.ObjectRoom.index * 0.1f, 1000);
                    // Mixes index mod 9 with the nine-room block inside each 81, then wraps to
                    // 0–7. For 70: 70 % 9 = 7, (70 % 81) / 9.0 = 7.77 → 7, 14 % 8 = 6, so car.
                    // Pairs of values map to pipe, lab, plant and car, covering all eight.
                    int biome_index = (player.ObjectRoom.index % 9 + (int)(player.ObjectRoom.index % (9 * 9) / 9.0)) % 8;
                    if (biome_index < 2) biome = Room.Theme.pipe;
                    else if (biome_index < 4) biome = Room.Theme.lab;
                    else if (biome_index < 6) biome = Room.Theme.plant;
                    else if (biome_index < 8) biome = Room.Theme.car;

                    room_pool.Initialize(difficulty, biome);
                    room = new Room(room_pool.Next(), biome);
                }
            }
            // A signpost goes into the new room on every index divisible by 4, either when the
            // theme stays the same or anywhere past the opening biomes. It receives the current
            // index + 1, so current room 20 passes 21.
            if (player.ObjectRoom.theme == room.theme || player.ObjectRoom.index > EndOfTraditionnalBiomes)
            {
                if (player.ObjectRoom.index % 4 == 0)
                    room.furniture.Add(new Panneau(room.theme, room.Entrance, player.ObjectRoom.index + 1));
            }

            // When the current room's index equals a positive saved high score, the machine goes
            // into the current room at its Exit, not into the room being returned.
            if(player.ObjectRoom.index == Save.Instance.HighScore && Save.Instance.HighScore > 0)
            {
                player.ObjectRoom.Stuff.Add(new HighScoreMachine(player.ObjectRoom.Exit, player.ObjectRoom, false));
            }

            Console.WriteLine("Nouvelle room générée de thème "+room.theme+" après la room "+player.ObjectRoom.index);
            return room;
        }

        //Ne peut pas renvoyer null ;)
        private Room GetWeaponRoom(Player player)
        {
            if (player.has_saber && !player.has_shotgun) return new Room(675, Room.Theme.japan);
            else if (!player.has_saber && player.has_shotgun) return new Room(674, Room.Theme.japan);
            else if (Game1.GetBool(r, 0.5f)) return new Room(674, Room.Theme.japan);
            return new Room(675, Room.Theme.japan);
        }

        /// <summary>
        /// Tests the rectangle moved by movement against every loaded hitbox. Rectangle is a
        /// struct, so Offset changes only the local copy bbox and leaves the caller's value
        /// unchanged. An empty LoadedWorldHitbox gives false.
        /// </summary>
        public bool CheckCollision(Rectangle rectangle, Vector2 movement)
        {
            Rectangle bbox = rectangle;
            bbox.Offset(movement);
            bool colliding = false;

            foreach (Rectangle hitbox in LoadedWorldHitbox)
            {
                // The loop does not stop at the first hit; the result is the same, only the scan
                // is longer.
                if (bbox.Intersects(hitbox))
                {
                    colliding = true;
                }
            }

            return colliding;
        }

        /// <summary>
        /// Builds a body whose bottom centre is at FeetPosition. Feet (100, 50) with size (20, 40)
        /// give X 90, Y 10, width 20, height 40. Math.Floor drops fractions, so a width of 20.7
        /// becomes 20.
        /// </summary>
        public bool CheckCollision(Vector2 FeetPosition, Vector2 Size)
        {
            Rectangle body = new Rectangle();
            body.X = (int)Math.Floor(FeetPosition.X - Size.X / 2);
            body.Y = (int)Math.Floor(FeetPosition.Y - Size.Y);
            body.Width = (int)Math.Floor(Size.X);
            body.Height = (int)Math.Floor(Size.Y);
            bool colliding = false;

            foreach (Rectangle hitbox in LoadedWorldHitbox)
            {
                if (body.Intersects(hitbox))
                {
                    colliding = true;
                }
            }

            return colliding;
        }

        /// <summary>
        /// Replaces the chain with a single tutorial room and resets the player's position, form
        /// and state for that step. Setting is_tutorial stops Update from moving between rooms. A
        /// tutoID other than 1–3 keeps the current room but still clears and reloads its ground.
        /// </summary>
        public void LoadTuto(int tutoID)
        {
            is_tutorial = true;
            // A new list drops the ground of every room loaded before, so only the tutorial room's
            // ground remains.
            LoadedWorldHitbox = new List<Rectangle>();
            if (tutoID == 1)
            {
                saved_player.ObjectRoom = new Room(1001, Room.Theme.bedrock);
                saved_player.FeetPosition = new Vector2(153, -1);
                saved_player.CurrentForm = Player.PlayerForm.slug;
                saved_player.CurrentState = Player.PlayerState.idle;
            }
            if(tutoID == 2)
            {
                saved_player.ObjectRoom = new Room(1002, Room.Theme.bedrock);
                saved_player.FeetPosition = new Vector2(460, -1);
                saved_player.CurrentForm = Player.PlayerForm.human;
                saved_player.HurtboxSize = Player.human_hurtboxSize;
                saved_player.CurrentState = Player.PlayerState.slime_to_human;
            }
            if(tutoID == 3)
            {
                saved_player.ObjectRoom = new Room(1003, Room.Theme.bedrock);
                saved_player.FeetPosition = new Vector2(-1200, -1);
                saved_player.CurrentForm = Player.PlayerForm.buff;
                saved_player.HurtboxSize = Player.buff_hurtboxSize;
                saved_player.CurrentState = Player.PlayerState.idle;
            }
            LoadedWorldHitbox.AddRange(saved_player.ObjectRoom.Ground);
            // Destination is given the same point, so both camera values start at the tutorial
            // spawn rather than the old position.
            Camera.CenterPosition = saved_player.FeetPosition;
            Camera.CenterPositionDestination = Camera.CenterPosition;

            saved_player.ObjectRoom.GetFurniture(Room.Theme.tuto, 10000, true);
        }
    }
}

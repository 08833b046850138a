using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using Xunit;

// Every test runs on the one thread that started the game, which owns its OpenGL context.
[assembly: CollectionBehavior(DisableTestParallelization = true, MaxParallelThreads = 1)]

namespace MaskGame.Tests
{
    /// <summary>
    /// The game started as a player starts it, from the launcher through Activity1, in a fresh
    /// home folder; its loop runs until the first screen shows, then tests step it frame by frame.
    /// </summary>
    public class GameFixture
    {
        public readonly string SavePath;
        public readonly Game1 Game;
        public readonly bool SaveWrittenAtStart;
        public readonly int RoomAtStart;
        public readonly Menu.MenuState StateAtStart;
        public readonly bool TutorialSongAtStart;
        public readonly Menu.MenuState StateAfterTutorial;
        public readonly bool MenuSongAfterTutorial;
        public readonly int TutorialsDoneInSave;

        static readonly MethodInfo update = typeof(Game1).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance);
        static readonly FieldInfo worldField = typeof(Game1).GetField("world", BindingFlags.NonPublic | BindingFlags.Instance);
        TimeSpan clock;

        public GameFixture()
        {
            string home = Directory.CreateTempSubdirectory("maskgame-home").FullName;
            Environment.SetEnvironmentVariable("HOME", home);
            SavePath = Path.Combine(home, "Documents", "save.txt");

            var watcher = new Thread(() =>
            {
                var deadline = DateTime.Now.AddSeconds(60);
                Game1 game = null;
                while (DateTime.Now < deadline && !(game != null && game.player != null && Menu.State == Menu.MenuState.closed && MusicManager.playedmusic != null))
                {
                    Thread.Sleep(50);
                    game = Running();
                }
                Thread.Sleep(300);
                game?.Exit();
            });
            watcher.Start();
            Launcher.Main();
            watcher.Join();

            Game = Running();
            SaveWrittenAtStart = File.Exists(SavePath);
            RoomAtStart = Game.player.ObjectRoom.ID;
            StateAtStart = Menu.State;
            TutorialSongAtStart = MusicManager.playedmusic == MusicManager.tuto_song;

            // The new player reaches the flag of that first tutorial.
            foreach (PhysicalObject stuff in Game.player.ObjectRoom.Stuff)
            {
                if (stuff is Flag)
                {
                    Game.player.FeetPosition = stuff.FeetPosition;
                }
            }
            Frames(3);
            StateAfterTutorial = Menu.State;
            MenuSongAfterTutorial = MusicManager.playedmusic == MusicManager.menu && MediaPlayer.State == MediaState.Playing;
            Save.GetSave();
            TutorialsDoneInSave = Save.Instance.tutorials_done;
        }

        static Game1 Running()
        {
            var instance = typeof(Microsoft.Xna.Framework.Game).GetProperty("Instance", BindingFlags.NonPublic | BindingFlags.Static);
            return instance.GetValue(null) as Game1;
        }

        public World World => (World)worldField.GetValue(Game);

        /// <summary>Runs frames of Game1.Update, 60 to the second, with no finger on the screen.</summary>
        public void Frames(int count = 1)
        {
            for (int i = 0; i < count; i++)
            {
                clock += TimeSpan.FromTicks(166667);
                update.Invoke(Game, new object[] { new GameTime(clock, TimeSpan.FromTicks(166667)) });
            }
        }

        public GameTime Time()
        {
            clock += TimeSpan.FromTicks(166667);
            return new GameTime(clock, TimeSpan.FromTicks(166667));
        }

        /// <summary>
        /// A new run as a tap on the main menu starts it: the menu closes, the mask falls and the
        /// slug stands up.
        /// </summary>
        public Player NewRun()
        {
            // The music follows each new form on a thread of its own, which must end before the
            // next switch; in play, a second or more passes between them.
            Thread.Sleep(300);
            Game.InitGame();
            Menu.State = Menu.MenuState.main;
            Menu.PreviousState = Menu.MenuState.main;
            Menu.GetMenuComponents(Menu.State);
            if (Menu.Update(Time(), Touch(TouchLocationState.Released, 640, 360)))
            {
                Game.player.MaskFall();
            }
            Frames(80);
            Thread.Sleep(300);
            return Game.player;
        }

        /// <summary>
        /// Puts room id after the player's room, in place of the one generated there, and walks the
        /// player into it.
        /// </summary>
        public Room Enter(int id, Room.Theme theme)
        {
            Player player = Game.player;
            Room current = player.ObjectRoom;
            foreach (Rectangle ground in current.NextRoom.Ground)
            {
                World.LoadedWorldHitbox.Remove(ground);
            }
            var room = new Room(id, theme);
            room.PreviousRoom = current;
            current.NextRoom = room;
            room.SetEntrance();
            World.LoadedWorldHitbox.AddRange(room.Ground);
            player.FeetPosition = room.Entrance + new Vector2(100, -1);
            player.Velocity = Vector2.Zero;
            Frames(1);
            return room;
        }

        /// <summary>
        /// What Game1.Update does with the fingers: the menu reads them, then the music and the
        /// vibrator follow; when play is set, the game plays them as it does under no menu.
        /// </summary>
        public void Frame(TouchCollection touches, bool play = false)
        {
            GameTime time = Time();
            if (Menu.Update(time, touches))
            {
                Game.player.MaskFall();
            }
            MusicManager.Update(Game.player);
            VibrationManager.Update(time);
            if (play)
            {
                Input.Update(touches);
                Game.player.Update(time, World, Game.player);
                World.Update(time, Game.player);
                Camera.Update(Game.player, World);
                HUD.Update(time, Game.player, World);
            }
            SoundEffectPlayer.Update();
        }

        /// <summary>Drops of juice land on the player, then play goes on while a new form settles.</summary>
        public void Feed(int drops)
        {
            Player player = Game.player;
            for (int i = 0; i < drops; i++)
            {
                player.ObjectRoom.Stuff.Add(new JuiceParticle(player.Hurtbox.Center.ToVector2(), Vector2.Zero, player.ObjectRoom, 1));
            }
            Hold(90, false, false);
        }

        readonly bool[] held = new bool[2];

        /// <summary>
        /// Frames of play with a thumb held on the left and/or right half of the screen: a thumb
        /// lands on the first frame it is held and lifts on the first frame it is not.
        /// </summary>
        public void Hold(int frames, bool left, bool right)
        {
            for (int frame = 0; frame < frames; frame++)
            {
                var touches = new List<TouchLocation>();
                bool[] now = { left, right };
                for (int id = 0; id < 2; id++)
                {
                    if (now[id] || held[id])
                    {
                        TouchLocationState state = !now[id] ? TouchLocationState.Released : held[id] ? TouchLocationState.Moved : TouchLocationState.Pressed;
                        touches.Add(new TouchLocation(id, state, new Vector2(id == 0 ? 320 : 960, 400)));
                    }
                    held[id] = now[id];
                }
                Frame(new TouchCollection(touches.ToArray()), true);
            }
        }

        /// <summary>A finger lands on (x, y), then lifts.</summary>
        public void Tap(float x, float y)
        {
            Frame(Touch(TouchLocationState.Pressed, x, y));
            Frame(Touch(TouchLocationState.Released, x, y));
        }

        /// <summary>Opens a menu screen as the game does from another one.</summary>
        public void Open(Menu.MenuState state)
        {
            Menu.State = state;
            Menu.PreviousState = state;
            Menu.GetMenuComponents(state);
        }

        /// <summary>One finger at (x, y) of the 1280x720 screen.</summary>
        public static TouchCollection Touch(TouchLocationState state, float x, float y)
        {
            return new TouchCollection(new[] { new TouchLocation(0, state, new Vector2(x, y)) });
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}

/*
 * Exercises the menus through touch input on the shared game fixture: screen switches, pause and
 * music, settings sliders and toggles, tutorial and mask screens, game over, language choice,
 * vibration and the save file. Taps are given in screen coordinates, and each test sets the saved
 * values it relies on before it acts. Private Menu fields are read by reflection, and Game1's
 * protected Draw is called to read the rendered pixels. Console output is captured so the printed
 * "VIBRATE n ms" lines can be checked.
 */
using System;
using System.Globalization;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Java.Util;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace MaskGame.Tests
{
    [Collection("game")]
    public class MenuTests
    {
        readonly GameFixture game;

        public MenuTests(GameFixture game)
        {
            this.game = game;
            // xUnit builds a new instance for each test, so this runs before every test and clears
            // ignore_input that an earlier test may have left set, letting taps reach the menus.
            Game1.ignore_input = false;
        }

        /// <summary>
        /// Redirects Console.Out while the action runs and returns what it printed. The finally
        /// block puts the console back even if the action throws, so later output is not lost in
        /// the writer.
        /// </summary>
        static string Output(Action action)
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void MainMenuButtonsOpenTheirScreensAndATapStartsARun()
        {
            game.Game.InitGame();
            Save.Instance.MasksUnlock[1] = false;
            // Every mask past the first is locked, slot 0 is left alone, so the masks button at
            // (100, 50) must not open the masks screen yet.
            for (int i = 2; i < Mask.masks_number; i++) Save.Instance.MasksUnlock[i] = false;
            game.Open(Menu.MenuState.main);
            // Settings sits at the top right, tutorials at the bottom centre and credits at the
            // top centre. (100, 550) is the back button.
            game.Tap(1150, 40);
            Assert.Equal(Menu.MenuState.settings, Menu.State);
            game.Open(Menu.MenuState.main);
            game.Tap(640, 670);
            Assert.Equal(Menu.MenuState.tutoriels, Menu.State);
            game.Open(Menu.MenuState.main);
            game.Tap(640, 40);
            Assert.Equal(Menu.MenuState.credits, Menu.State);
            game.Tap(100, 550);
            Assert.Equal(Menu.MenuState.main, Menu.State);

            // The masks button shows once a mask past the first is unlocked.
            game.Tap(100, 50);
            // With no extra mask unlocked, tapping where the masks button would be closes the menu
            // instead of opening a screen.
            Assert.Equal(Menu.MenuState.closed, Menu.State);
            Save.Instance.MasksUnlock[7] = true;
            game.Open(Menu.MenuState.main);
            game.Tap(100, 50);
            Assert.Equal(Menu.MenuState.masks, Menu.State);

            game.Open(Menu.MenuState.main);
            game.Tap(900, 400);
            Assert.Equal(Menu.MenuState.closed, Menu.State);
            // Eighty frames after the start tap, the new run's player is in its starting slug
            // form.
            game.Frames(80);
            Assert.Equal(Player.PlayerForm.slug, game.Game.player.CurrentForm);
        }

        [Fact]
        public void PauseStopsTheMusicAndResumes()
        {
            game.NewRun();
            // A press at the top centre pauses the game and the music at once, before the finger
            // lifts. The release is sent separately so it does not reach the pause screen's
            // buttons.
            game.Frame(GameFixture.Touch(TouchLocationState.Pressed, 640, 20));
            Assert.Equal(Menu.MenuState.pause, Menu.State);
            Assert.Equal(MediaState.Paused, MediaPlayer.State);
            game.Frame(GameFixture.Touch(TouchLocationState.Released, 640, 20));
            game.Tap(640, 410);
            Assert.Equal(Menu.MenuState.closed, Menu.State);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);

            // The slug turns human on the frame before the pause: its song follows once play goes on.
            Player player = game.Game.player;
            for (int i = 0; i < 45; i++)
            {
                player.ObjectRoom.Stuff.Add(new JuiceParticle(player.Hurtbox.Center.ToVector2(), Vector2.Zero, player.ObjectRoom, 1));
            }
            // At most ten frames are stepped, and the loop stops as soon as the form changes, so
            // the pause below comes right after the transformation.
            for (int i = 0; i < 10 && player.CurrentForm == Player.PlayerForm.slug; i++)
            {
                game.Hold(1, false, false);
            }
            game.Tap(640, 20);
            game.Tap(640, 410);
            game.Hold(2, false, false);
            // The song change is asserted after a short real-time wait, after two more frames have
            // run.
            System.Threading.Thread.Sleep(300);
            Assert.Same(MusicManager.form2, MusicManager.playedmusic);
        }

        [Fact]
        public void PauseOpensSettingsAndComesBackThenTheMainMenuStartsAFreshGame()
        {
            Player run = game.NewRun();
            game.Open(Menu.MenuState.pause);
            game.Tap(1150, 40);
            Assert.Equal(Menu.MenuState.settings, Menu.State);
            game.Tap(100, 550);
            Assert.Equal(Menu.MenuState.pause, Menu.State);
            game.Tap(100, 50);
            Assert.Equal(Menu.MenuState.main, Menu.State);
            // Going to the main menu from pause discards the run and builds a new player, and the
            // menu music plays again.
            Assert.NotSame(run, game.Game.player);
            Assert.Same(MusicManager.menu, MusicManager.playedmusic);
        }

        [Fact]
        public void SettingsSlidersToggleAndBackSaveTheChoices()
        {
            game.Game.InitGame();
            game.Open(Menu.MenuState.main);
            // These starting values fix where each handle starts and which way each toggle flips,
            // whatever an earlier test saved.
            Save.Instance.MusicVolume = 1;
            Save.Instance.SEVolume = 0.8f;
            Save.Instance.ShowFPS = false;
            Save.Instance.EnableVibrations = true;
            game.Tap(1150, 40);

            // The music handle sits at (680 + 450 * volume, 235); it is dragged to a quarter.
            game.Frame(GameFixture.Touch(TouchLocationState.Pressed, 1130, 250));
            // At volume 1 the handle sits at 680 + 450 = 1130. Dragging it to 792.5 gives (792.5 -
            // 680) / 450 = 0.25.
            game.Frame(GameFixture.Touch(TouchLocationState.Moved, 792.5f, 250));
            game.Frame(GameFixture.Touch(TouchLocationState.Released, 792.5f, 250));
            // The effects handle is dragged past its end.
            game.Frame(GameFixture.Touch(TouchLocationState.Pressed, 1040, 350));
            // The effects handle starts at 680 + 450 * 0.8 = 1040. Dragging it to 1260, past the
            // end at 1130, leaves the volume at 1, as asserted below.
            game.Frame(GameFixture.Touch(TouchLocationState.Moved, 1260, 350));
            game.Frame(GameFixture.Touch(TouchLocationState.Released, 1260, 350));
            // A toggle flips when the finger lifts, not when it lands.
            game.Frame(GameFixture.Touch(TouchLocationState.Pressed, 740, 545));
            game.Frame(GameFixture.Touch(TouchLocationState.Moved, 740, 545));
            Assert.False(Save.Instance.ShowFPS);
            game.Frame(GameFixture.Touch(TouchLocationState.Released, 740, 545));
            // Turning vibrations back on answers with a short vibration.
            game.Tap(740, 445);
            // The first tap turns vibrations off, and an empty frame then prints nothing. The
            // second tap turns them on and has to print a 50 ms vibration.
            Assert.Equal("", Output(() => game.Frame(new TouchCollection())));
            string vibration = Output(() => game.Tap(740, 445));
            Assert.Contains("VIBRATE 50 ms", vibration);
            game.Frame(new TouchCollection());

            // The music volume is checked both in the save and in the value the music manager
            // uses.
            Assert.Equal(0.25f, Save.Instance.MusicVolume, 3);
            Assert.Equal(0.25f, MusicManager.user_music_volume, 3);
            Assert.Equal(1f, Save.Instance.SEVolume);
            Assert.True(Save.Instance.ShowFPS);
            Assert.True(Save.Instance.EnableVibrations);

            game.Tap(100, 550);
            Assert.Equal(Menu.MenuState.main, Menu.State);
            // Dropping the instance and loading it again shows that the back button wrote the
            // choices to the save.
            Save.Instance = null;
            Save.GetSave();
            Assert.Equal(0.25f, Save.Instance.MusicVolume, 3);
            Assert.True(Save.Instance.ShowFPS);
            game.Frames(1);
            // After one frame the loaded volume has reached the media player.
            Assert.Equal(0.25f, MediaPlayer.Volume, 3);
        }

        [Fact]
        public void TutorialsOpenAsTheyAreUnlockedOrAfterTenTapsOnALock()
        {
            game.Game.InitGame();
            Save.Instance.unlocked_tutorial = 1;
            game.Open(Menu.MenuState.tutoriels);
            game.Tap(640, 300);
            Assert.Equal(Menu.MenuState.tutoriels, Menu.State);
            // With only tutorial 1 unlocked, nine taps on the third lock keep the screen open. The
            // tenth is the one that unlocks it, and the next tap then opens tutorial 3, room 1003.
            for (int i = 0; i < 9; i++) game.Tap(1040, 300);
            game.Frame(new TouchCollection());
            Assert.Equal(Menu.MenuState.tutoriels, Menu.State);
            game.Tap(1040, 300);
            game.Frame(new TouchCollection());
            game.Tap(1040, 300);
            Assert.Equal(Menu.MenuState.closed, Menu.State);
            Assert.Equal(1003, game.Game.player.ObjectRoom.ID);

            // With two tutorials unlocked, the centre button opens room 1002 and the left button
            // opens room 1001.
            Save.Instance.unlocked_tutorial = 2;
            game.Open(Menu.MenuState.tutoriels);
            game.Tap(640, 300);
            Assert.Equal(1002, game.Game.player.ObjectRoom.ID);
            game.Open(Menu.MenuState.tutoriels);
            game.Tap(240, 300);
            Assert.Equal(1001, game.Game.player.ObjectRoom.ID);
        }

        /// <summary>
        /// Reads a non-public static field of Menu by reflection, so the tests can see buttons and
        /// sprites the menu builds without a public accessor.
        /// </summary>
        static T Field<T>(string name)
        {
            return (T)typeof(Menu).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        [Fact]
        public void MasksScreenShowsUnlockedMasksAndTheSecretLockStartsARunWearingMaskOne()
        {
            game.Game.InitGame();
            // Only mask 3 is unlocked among slots 1 and up. The list then holds mask 0, mask 3,
            // the lock button at index 2 and an unknown-mask placeholder.
            for (int i = 1; i < Mask.masks_number; i++) Save.Instance.MasksUnlock[i] = i == 3;
            game.Open(Menu.MenuState.masks);
            var buttons = Field<List<Button>>("ButtonList");
            // Textures are compared by reference, so each button has to use the very texture of
            // its mask's sprite.
            Assert.Same(Mask.GetMask(0).sprite.Texture, buttons[0].button_sprite.Texture);
            Assert.Same(Mask.GetMask(3).sprite.Texture, buttons[1].button_sprite.Texture);
            Assert.IsType<LockButton>(buttons[2]);
            Assert.Same(Mask.unknown_mask.Texture, buttons[3].button_sprite.Texture);

            // An unlocked mask in the second row starts that row 120 further left.
            float rowStart = buttons[8].Position.X;
            Save.Instance.MasksUnlock[6] = true;
            game.Open(Menu.MenuState.masks);
            Assert.Equal(rowStart - 120, Field<List<Button>>("ButtonList")[8].Position.X);
            // Mask 15 ends the first row; it does not move the second.
            Save.Instance.MasksUnlock[6] = false;
            Save.Instance.MasksUnlock[15] = true;
            game.Open(Menu.MenuState.masks);
            Assert.Equal(rowStart, Field<List<Button>>("ButtonList")[8].Position.X);

            // The lock at (426, 118) needs eleven taps here. The eleventh starts a run that
            // unlocks mask 1 and puts it on the player.
            for (int i = 0; i < 10; i++) game.Tap(426, 118);
            Assert.Equal(Menu.MenuState.masks, Menu.State);
            game.Tap(426, 118);
            Assert.Equal(Menu.MenuState.closed, Menu.State);
            Assert.True(Save.Instance.MasksUnlock[1]);
            Assert.Same(Mask.GetMask(1).sprite, Player.MaskSprite);
        }

        /// <summary>
        /// Calls the game's protected Draw by reflection, then copies the whole back buffer, one
        /// Color per pixel, so a test can search the drawn frame for a colour.
        /// </summary>
        Color[] Screen()
        {
            typeof(Game1).GetMethod("Draw", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(game.Game, new object[] { game.Time() });
            GraphicsDevice device = game.Game.GraphicsDevice;
            var pixels = new Color[device.PresentationParameters.BackBufferWidth * device.PresentationParameters.BackBufferHeight];
            device.GetBackBufferData(pixels);
            return pixels;
        }

        [Fact]
        public void GameOverShowsTheScoreInTheRunsColourSavesItAndGoesBackToANewGame()
        {
            Player run = game.NewRun();
            Save.Instance.HighPacificScore = 0;
            run.ObjectRoom.Stuff.Add(new Car(run.FeetPosition, run.ObjectRoom));
            game.Frames(120);
            Assert.Equal(Menu.MenuState.gameover, Menu.State);
            Assert.Contains(Menu.PacificColor, Screen());
            Save.Instance = null;
            Save.GetSave();
            Assert.Equal(1, Save.Instance.HighPacificScore);

            // Tapping the game-over button returns to the main menu with a new player that is not
            // dead.
            game.Tap(960, 610);
            Assert.Equal(Menu.MenuState.main, Menu.State);
            Assert.NotSame(run, game.Game.player);
            Assert.False(game.Game.player.death);
        }

        [Fact]
        public void AFrenchLocaleGivesFrenchTextsAndArtAndAnyOtherEnglish()
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;
            try
            {
                foreach (var (name, language, tap, settings) in new[] { ("fr-FR", "français", "Appuyez sur l'écran", "menu/settings_bg"), ("de-DE", "Deutsch", "Tap the screen", "menu/settings_bg_EN") })
                {
                    CultureInfo.CurrentUICulture = new CultureInfo(name);
                    // As Activity1 sets the language before the game loads its menus.
                    Translator.Game_Language = Locale.GetDefault(Locale.Category.Display).GetDisplayLanguage(Locale.Default);
                    Translator.InitDicts();
                    Menu.LoadContent(game.Game.Content, game.Game);
                    Assert.Equal(language, Translator.Game_Language);
                    Assert.Equal(tap, Translator.Translate("tap_screen"));
                    Assert.Equal(settings, Field<Sprite>("settingsBG").Texture.Name);
                }
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
                Translator.Game_Language = null;
                Translator.InitDicts();
                Menu.LoadContent(game.Game.Content, game.Game);
            }
        }

        [Fact]
        public void TheVibratorShowsTheLongestVibrationOfAFrameAndNoneWhenTheyAreOff()
        {
            game.Game.InitGame();
            Save.Instance.EnableVibrations = true;
            VibrationManager.Vibrate(30);
            VibrationManager.Vibrate(80);
            VibrationManager.Vibrate(50);
            // Three vibrations asked for in one frame print a single line, for the longest one, 80
            // ms.
            string[] shown = Output(() => game.Frames(1)).Split('\n').Where(line => line.StartsWith("VIBRATE")).ToArray();
            Assert.Equal(new[] { "VIBRATE 80 ms" }, shown);
            Save.Instance.EnableVibrations = false;
            VibrationManager.Vibrate(30);
            Assert.DoesNotContain("VIBRATE", Output(() => game.Frames(1)));
        }

        [Fact]
        public void TheSaveIsReadBackOlderVersionsLoseTheirScoresAndUnreadableOnesAreReplaced()
        {
            Save.GetNewSave();
            Save.Instance.HighScore = 12;
            Save.Instance.tutorials_done = 2;
            Save.SaveGame();
            // The save has to be written under the Personal special folder.
            Assert.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.Personal), game.SavePath);
            Save.Instance = null;
            Save.GetSave();
            Assert.Equal(12, Save.Instance.HighScore);
            Assert.Equal(2, Save.Instance.tutorials_done);

            // Marking the save as version 1 makes it read back as older: both scores drop to 0,
            // while tutorials_done keeps its value of 2.
            Save.Instance.SaveVersion = 1;
            Save.Instance.HighPacificScore = 5;
            Save.SaveGame();
            Save.Instance = null;
            Save.GetSave();
            Assert.Equal(0, Save.Instance.HighScore);
            Assert.Equal(0, Save.Instance.HighPacificScore);
            Assert.Equal(2, Save.Instance.tutorials_done);

            // The recovery save is of the current version, so its score stays.
            Save.GetCheatSaveRecover();
            Save.SaveGame();
            Save.Instance = null;
            Save.GetSave();
            Assert.Equal(62, Save.Instance.HighScore);

            // A file that cannot be read as a save is replaced by a new one, with no tutorials
            // done and one unlock entry for each mask.
            File.WriteAllText(game.SavePath, "not a save");
            Save.Instance = null;
            Save.GetSave();
            Assert.Equal(0, Save.Instance.tutorials_done);
            Assert.Equal(Mask.masks_number, Save.Instance.MasksUnlock.Count);
            // Reading again after the replacement has to give a usable save, with
            // unlocked_tutorial at 1.
            Save.Instance = null;
            Save.GetSave();
            Assert.Equal(1, Save.Instance.unlocked_tutorial);
        }
    }
}

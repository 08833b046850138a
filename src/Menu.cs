/*
 * Runs the game's menu screens as one static state machine over MenuState. LoadContent loads every
 * texture, widget and sound and opens the main menu. Update takes each frame's GameTime and
 * touches and reads input for the current State. When State changes, it rebuilds BGSprite and
 * ButtonList through GetMenuComponents, and both Update and Draw then walk that list.
 * GameOverMenu, MainMenu and GoBackToTutorialMenu set State from outside Update. Save.Instance
 * supplies and stores the volumes, toggles, scores and unlocks shown here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Content;

namespace MaskGame
{
	public static class Menu
	{
        /// <summary>
        /// Plain texture sampled as an 8 by 23 region to draw the two bars of the pause icon while
        /// the menu is closed.
        /// </summary>
        static Texture2D rectangle;

        private static Game1 game;
        
        public static SpriteFont ElnevoFont;

        /// <summary>
        /// Milliseconds spent in the current State. Update resets it on the frame after a change,
        /// and Draw times the game over fade, the arrow bob and the blinking texts from it.
        /// </summary>
        private static int state_timer = 0;

        /// <summary>
        /// Score of the last run, shown on the game over screen.
        /// </summary>
        private static int score;

        /// <summary>
        /// Queue of notifications: only the head is updated and drawn, and only while the menu is
        /// closed.
        /// </summary>
        public static List<CustomNotification> Notifications = new List<CustomNotification>();

        private static Sprite pauseBG;
        private static Sprite settingsBG;
        private static Sprite mainmenuBG;
        private static Sprite gameoverBG;
        private static Sprite tutoBG;
        private static Sprite creditsBG;
        private static Sprite masksBG;
        /// <summary>
        /// Background of the current state, or null for the main and closed states, where nothing
        /// is drawn behind the buttons.
        /// </summary>
        private static Sprite BGSprite;
        private static Sprite newsprite;

        private static Sprite gamesprite;
        private static Sprite oversprite;

        private static Sprite tuto_arrow;

        /// <summary>
        /// Makes the settings back button return to the pause screen instead of the main menu, then
        /// is cleared.
        /// </summary>
        private static bool settings_opened_from_pause = false;
        /// <summary>
        /// Set by GameOverMenu when the run beat any stored record, so Draw blinks the highscore
        /// text.
        /// </summary>
        private static bool highscore = false;

        /// <summary>
        /// Widgets of the current state, updated by Update and drawn by Draw in list order.
        /// GetMenuComponents replaces the list instead of clearing it.
        /// </summary>
        private static List<Button> ButtonList = new List<Button>();
        private static Button resumeB;
        private static Button settingsB;
        private static Button mainmenuB;
        private static Button backB;
        private static Button retryB;
        private static Button mainmenu2B;
        private static Button tutoB;
        private static Button creditsB;
        private static Button masksB;
        private static Button tuto_slimeB;
        private static Button tuto_humanB;
        private static Button tuto_buffB;
        private static LockButton tuto_humanlockB;
        private static LockButton tuto_bufflockB;

        public static Slider musicvolumeS;
        public static Slider sevolumeS;
        public static Toggle FPSToggle;
        public static Toggle VibrateToggle;

        public static SoundEffect goutte_sound;

        /// <summary>
        /// Text colors for pacifist and neutral results, used on both the game over screen and the
        /// main menu records.
        /// </summary>
        public static Color PacificColor = new Color(198, 218, 66);
        public static Color NeutralColor = new Color(65, 221, 203);

        /// <summary>
        /// Run type of the last game over, set by GameOverMenu; Draw picks the score color from it.
        /// </summary>
        private static World.RunType GameOverType;

        public enum MenuState {closed, pause, main, settings, gameover, tutoriels, credits, masks}
        public static MenuState State;
        /// <summary>
        /// State as it was before the current frame's input was handled. Comparing the two marks
        /// the frame on which a state changed, which MusicManager also reads.
        /// </summary>
        public static MenuState PreviousState;
        /// <summary>
        /// Must run before Update or Draw, since every sprite and widget field starts null.
        /// </summary>
        public static void LoadContent(ContentManager Content, Game1 gamearg)
        {
            game = gamearg;

            rectangle = Content.Load<Texture2D>("rectangle");
            ElnevoFont = Content.Load<SpriteFont>("ElnevoXL");

            goutte_sound = Content.Load<SoundEffect>("menu/goutte");

            pauseBG = new Sprite(Content.Load<Texture2D>("menu/pause_bg"));
            mainmenuBG = new Sprite(Content.Load<Texture2D>("menu/mainmenu_bg"));
            gameoverBG = new Sprite(Content.Load<Texture2D>("menu/gameover_bg"));
            masksBG = new Sprite(Content.Load<Texture2D>("menu/masks_bg"));
            // The language picks the settings background and the credits button art and position;
            // the credits background path is the same in both branches.
            if (Translator.Game_Language == "français")
            {
                settingsBG = new Sprite(Content.Load<Texture2D>("menu/settings_bg"));
                creditsBG = new Sprite(Content.Load<Texture2D>("menu/credits_BG"));
                creditsB = new Button(new Sprite(Content.Load<Texture2D>("menu/credits_button")), new Vector2(570, 15));
            }
            else
            {
                settingsBG = new Sprite(Content.Load<Texture2D>("menu/settings_bg_EN"));
                creditsBG = new Sprite(Content.Load<Texture2D>("menu/credits_BG"));
                creditsB = new Button(new Sprite(Content.Load<Texture2D>("menu/credits_button_EN")), new Vector2(575, 15));
            }
            // The game over background is see-through; GameOverMenu and Draw set its opacity again
            // when that screen opens.
            gameoverBG.opacity = 0.5f;
            tutoBG = new Sprite(Content.Load<Texture2D>("menu/tutos_bg"));
            tuto_arrow = new Sprite(Content.Load<Texture2D>("menu/newtutoarrow"));
            gamesprite = new Sprite(Content.Load<Texture2D>("menu/game"));
            oversprite = new Sprite(Content.Load<Texture2D>("menu/over"));

            settingsB = new Button(new Sprite(Content.Load<Texture2D>("menu/settings_button")), new Vector2(1100, 0));
            resumeB = new Button(new Sprite(Content.Load<Texture2D>("menu/resume_button")), new Vector2(500, 350));
            mainmenuB = new Button(new Sprite(Content.Load<Texture2D>("menu/mainmenu_button")), new Vector2(0, 0));
            mainmenu2B = new Button(new Sprite(Content.Load<Texture2D>("menu/retry2_button")), new Vector2(800, 550));
            backB = new Button(new Sprite(Content.Load<Texture2D>("menu/back_button")), new Vector2(40, 500));
            retryB = new Button(new Sprite(Content.Load<Texture2D>("menu/retry_button")), new Vector2(500, 200));
            tutoB = new Button(new Sprite(Content.Load<Texture2D>("menu/tuto_button")), new Vector2(516.5f, 621));
            tuto_slimeB = new Button(new Sprite(Content.Load<Texture2D>("menu/tutothumbnail1")), new Vector2(60, 100));
            tuto_humanB = new Button(new Sprite(Content.Load<Texture2D>("menu/tutothumbnail2")), new Vector2(460, 100));
            tuto_buffB = new Button(new Sprite(Content.Load<Texture2D>("menu/tutothumbnail3")), new Vector2(860, 100));
            // Each lock button sits at the same position as the tutorial button it stands in for,
            // so swapping one for the other in ButtonList keeps the layout.
            tuto_humanlockB = new LockButton(new Sprite(Content.Load<Texture2D>("menu/tutothumbnaillock")), new Vector2(460, 100));
            tuto_bufflockB = new LockButton(new Sprite(Content.Load<Texture2D>("menu/tutothumbnaillock")), new Vector2(860, 100));
            masksB = new Button(new Sprite(Content.Load<Texture2D>("menu/masks_button")), new Vector2(0, 0));
            newsprite = new Sprite(Content.Load<Texture2D>("menu/new"));

            musicvolumeS = new Slider(new Sprite(Content.Load<Texture2D>("menu/slider")), new Vector2(680, 235), new Vector2(450, 0));
            sevolumeS = new Slider(new Sprite(Content.Load<Texture2D>("menu/slider")), new Vector2(680, 335), new Vector2(450, 0));
            FPSToggle = new Toggle(new Sprite(Content.Load<Texture2D>("menu/toggle_on")), new Sprite(Content.Load<Texture2D>("menu/toggle_off")), new Vector2(680, 515));
            VibrateToggle = new Toggle(new Sprite(Content.Load<Texture2D>("menu/toggle_on")), new Sprite(Content.Load<Texture2D>("menu/toggle_off")), new Vector2(680, 415));

            // Opens on the main menu with its components built here, because Update only rebuilds
            // components when State changes.
            State = MenuState.main;
			GetMenuComponents(MenuState.main);
		}

        /// <summary>
        /// Handles one frame of menu logic. Returns true only on the frame the menu switches into
        /// the closed state, for example after resume or a tap on the main menu.
        /// </summary>
        public static bool Update(GameTime gameTime, TouchCollection tc)
        {
            // State differs from PreviousState only on the frame after a change, because
            // PreviousState is set below before input may change State again.
            if (State != PreviousState)
            {
                state_timer = 0;
            }
            else
            {
                state_timer += gameTime.ElapsedGameTime.Milliseconds;
            }

            if (State == MenuState.settings)
            {
                // Slider and toggle values are copied into the save on every settings frame and
                // the music volume follows at once. The save is written to storage only when back
                // is pressed.
                Save.Instance.SEVolume = sevolumeS.fullness;
                Save.Instance.MusicVolume = musicvolumeS.fullness;
                Save.Instance.EnableVibrations = VibrateToggle.GetValue();
                Save.Instance.ShowFPS = FPSToggle.GetValue();

                MusicManager.UpdateUserVolume(Save.Instance.MusicVolume);
            }
            else if (State == MenuState.tutoriels)
            {
                // A lock button that reports secret_unlock is swapped for the real tutorial
                // button. That button then becomes pressable below, because its branch checks
                // ButtonList.
                if (ButtonList.Contains(tuto_humanlockB) && tuto_humanlockB.secret_unlock)
                {
                    ButtonList.Remove(tuto_humanlockB);
                    ButtonList.Add(tuto_humanB);
                }
                if (ButtonList.Contains(tuto_bufflockB) && tuto_bufflockB.secret_unlock)
                {
                    ButtonList.Remove(tuto_bufflockB);
                    ButtonList.Add(tuto_buffB);
                }
            }
            else if (State == MenuState.closed)
            {
                if (Notifications.Count > 0)
                {
                    // The head notification is dropped once its frame_timer passes 140, and the
                    // next one starts updating on the following frame.
                    if(Notifications[0].frame_timer > 140)
                    {
                        Notifications.RemoveAt(0);
                    }
                    else
                    {
                        Notifications[0].Update(gameTime);
                    }
                }
            }

            // Recorded before input handling, so a state picked below differs from it; that
            // triggers GetMenuComponents and the return value.
            PreviousState = State;

            // Game1.ignore_input blocks all menu input, including the in-play pause button.
            if (tc.Count > 0 && !Game1.ignore_input)
            {
                if (State == MenuState.closed)
                {
                    if (tc[0].State == TouchLocationState.Pressed)
                    {
                        // In play, a press within 80 units of (640, 0), after conversion to
                        // 720-line coordinates, opens the pause menu. Draw puts the pause bars
                        // near this point.
                        Vector2 buttonpos = new Vector2(640, 0);
                        Vector2 realpos = Input.To720(tc[0].Position);
                        if ((realpos - buttonpos).Length() < 80)
                        {
                            State = MenuState.pause;
                        }
                    }
                }               
                else if (State == MenuState.pause)
                {
                    // Called on every paused frame that has touch input.
                    MusicManager.Pause();
                    if (resumeB.IsPressed(gameTime, tc))
                    {
                        State = MenuState.closed;
                        MusicManager.Resume();
                    }
                    else if (settingsB.IsPressed(gameTime, tc))
                    {
                        State = MenuState.settings;
                        settings_opened_from_pause = true;
                    }                    
                    else if (mainmenuB.IsPressed(gameTime, tc))
                    {
                        // Leaving to the main menu resets the game through InitGame before the
                        // menu shows.
                        game.InitGame();
                        State = MenuState.main;
                    }
                }
                else if (State == MenuState.main)
                {
                    if (settingsB.IsPressed(gameTime, tc))
                    {
                        State = MenuState.settings;
                    }
                    else if (tutoB.IsPressed(gameTime, tc))
                    {
                        State = MenuState.tutoriels;
                    }
                    else if (creditsB.IsPressed(gameTime, tc))
                    {
                        State = MenuState.credits;
                    }
                    else if (ButtonList.Contains(masksB) && masksB.IsPressed(gameTime, tc))
                    {
                        // Reached only when GetMenuComponents listed masksB, that is when some
                        // mask from index 1 on is unlocked.
                        State = MenuState.masks;
                    }
                    else if(tc[0].State == TouchLocationState.Released)
                    {
                        // A release that none of the buttons above claimed closes the menu and
                        // starts play.
                        State = MenuState.closed;
                    }
                }
                else if (State == MenuState.settings)
                {
                    // Back returns to the screen settings was opened from, writes the save and
                    // re-picks the form music through ChangeMusic.
                    if (backB.IsPressed(gameTime, tc) && settings_opened_from_pause)
                    {
                        State = MenuState.pause;
                        settings_opened_from_pause = false;
                        Save.SaveGame();
                        MusicManager.ChangeMusic();
                    }
                    else if (backB.IsPressed(gameTime, tc) && !settings_opened_from_pause)
                    {
                        State = MenuState.main;
                        settings_opened_from_pause = false;
                        Save.SaveGame();
                        MusicManager.ChangeMusic();
                    }
                    else if(VibrateToggle.IsPressed(gameTime, tc))
                    {
                        // Pressing the vibration toggle gives immediate vibration feedback of 50.
                        VibrationManager.AntiLogicVibrate(50);
                    }
                }
                else if (State == MenuState.gameover)
                {                    
                    if (mainmenu2B.IsPressed(gameTime, tc))
                    {
                        State = MenuState.main;
                        game.InitGame();
                    }
                }

                else if (State == MenuState.credits)
                {
                    if (backB.IsPressed(gameTime, tc))
                    {
                        State = MenuState.main;
                    }
                }
                else if (State == MenuState.masks)
                {
                    if(backB.IsPressed(gameTime, tc))
                    {
                        State = MenuState.main;
                    }
                    else if (((LockButton)ButtonList[2]).secret_unlock == true)
                    {
                        // The branch above reads the third entry of ButtonList as the LockButton
                        // that GetMenuComponents adds for the mask with DisplayIndex 2. Once it
                        // reports secret_unlock, a new game starts with mask 1 unlocked and worn,
                        // and the menu closes.
                        game.InitGame();
                        Mask.UnlockMask(1);
                        game.player.ChangeMask(1, true);
                        State = MenuState.closed;
                    }
                }
                else if (State == MenuState.tutoriels)
                {
                    if (backB.IsPressed(gameTime, tc))
                    {
                        State = MenuState.main;
                    }
                    else if (tuto_slimeB.IsPressed(gameTime, tc))
                    {
                        game.PlayTuto(1);
                    }
                    else if (ButtonList.Contains(tuto_humanB) && tuto_humanB.IsPressed(gameTime, tc))
                    {
                        game.PlayTuto(2);
                    }
                    else if (ButtonList.Contains(tuto_buffB) && tuto_buffB.IsPressed(gameTime, tc))
                    {
                        game.PlayTuto(3);
                    }
                }
            }

            // Rebuild only on the frame State changed. The new list is then updated in the same
            // frame with the same touches.
            if (PreviousState != State)
            {
                GetMenuComponents(State);
            }

            foreach(Button b in ButtonList)
            {
                b.Update(gameTime, tc);
            }

            if(State != PreviousState && State == MenuState.closed)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets BGSprite and ButtonList for a state. List order is also draw order, and the masks
        /// screen depends on that order in Update.
        /// </summary>
        public static void GetMenuComponents(MenuState state)
        {
            switch(state)
            {
                case MenuState.pause:
                    BGSprite = pauseBG;
                    ButtonList = new List<Button>() { resumeB, settingsB, mainmenuB };
                    break;

                case MenuState.main:
                    BGSprite = null;
                    ButtonList = new List<Button>() { settingsB, tutoB, creditsB };
                    // The masks button appears only if some mask from index 1 on is unlocked;
                    // index 0 is never checked.
                    for(int i=1; i<Save.Instance.MasksUnlock.Count; i++)
                    {
                        if(Save.Instance.MasksUnlock[i] == true)
                        {
                            ButtonList.Add(masksB);
                            break;
                        }
                    }
                    break;

                case MenuState.masks:
                    BGSprite = masksBG;
                    ButtonList = new List<Button>();

                    // Layout cursor for the mask grid. Each mask first moves x right by 50 and is
                    // placed at x and 150 + masks_y; x then moves past its width plus 50. The
                    // first mask lands at (100, 55).
                    int masks_x = 50;
                    int masks_y = -95;

                    List<Mask> AllMasks = new List<Mask>();
                    for (int i = 0; i < Mask.masks_number; i++)
                    {
                        AllMasks.Add(Mask.GetMask(i));
                    }
                    // Sorted by DisplayIndex, so buttons and the row breaks below follow display
                    // order rather than ID order.
                    AllMasks = AllMasks.OrderBy(a => a.DisplayIndex).ToList();

                    foreach (Mask m in AllMasks)
                    {
                        masks_x += 50;
                        // The mask with DisplayIndex 2 is handled apart: it becomes a LockButton
                        // with the unknown sprite at a fixed height of 70, and it never ends a
                        // row.
                        if (m.DisplayIndex != 2)
                        {
                            // Locked masks show Mask.unknown_mask instead of their own sprite.
                            if (Save.Instance.MasksUnlock[m.ID])
                            {
                                ButtonList.Add(new Button(m.sprite, new Vector2(masks_x, 150 + masks_y), 3));
                            }
                            else
                            {
                                ButtonList.Add(new Button(Mask.unknown_mask, new Vector2(masks_x, 150 + masks_y), 3));
                            }

                            // After every eighth mask (DisplayIndex 7, 15 and so on), a new row
                            // starts 195 lower. It starts at x 0 if the next eight masks, looked
                            // up by position in the sorted list, are all locked, and at -120
                            // otherwise. The width step below still applies after the reset.
                            if (m.DisplayIndex % 8 == 7)
                            {
                                bool all_masks_locked = true;
                                for(int i=m.DisplayIndex+1; i<=m.DisplayIndex+8; i++)
                                {
                                    if (i < AllMasks.Count && Save.Instance.MasksUnlock[AllMasks[i].ID] == true)
                                    {
                                        all_masks_locked = false;
                                        break;
                                    }
                                }
                                if (all_masks_locked == true) masks_x = 0;
                                else masks_x = -120;
                                masks_y += 195;
                            }
                        }
                        else
                        {
                            ButtonList.Add(new LockButton(Mask.unknown_mask, new Vector2(masks_x, 70), 3));
                        }
                        // Uses the width of whichever button was just added, real or unknown.
                        masks_x += ButtonList[ButtonList.Count - 1].button_sprite.frameWidth + 50;
                    }
                    ButtonList.Add(backB);
                    break;

                case MenuState.settings:
                    BGSprite = settingsBG;

                    // The widgets are loaded from the save on entry, so a reopened settings screen
                    // shows the stored values, which Update then copies back each frame.
                    musicvolumeS.fullness = Save.Instance.MusicVolume;
                    sevolumeS.fullness = Save.Instance.SEVolume;
                    FPSToggle.SetValue(Save.Instance.ShowFPS);
                    VibrateToggle.SetValue(Save.Instance.EnableVibrations);

                    ButtonList = new List<Button>() { backB, musicvolumeS, sevolumeS, VibrateToggle, FPSToggle };
                    break;

                case MenuState.closed:
                    BGSprite = null;
                    ButtonList = new List<Button>();
                    break;

                case MenuState.gameover:
                    BGSprite = gameoverBG;         
                    ButtonList = new List<Button>() { mainmenu2B };
                    break;

                case MenuState.credits:
                    BGSprite = creditsBG;
                    ButtonList = new List<Button>() { backB };
                    break;

                case MenuState.tutoriels:
                    BGSprite = tutoBG;
                    ButtonList = new List<Button>() { backB, tuto_slimeB };

                    // Tutorial 2 needs unlocked_tutorial above 1, and tutorial 3 needs it above 2.
                    // Otherwise a lock button takes the slot until Update swaps it on
                    // secret_unlock.
                    if (Save.Instance.unlocked_tutorial > 1)
                    {
                        ButtonList.Add(tuto_humanB);
                    }
                    else
                    {
                        ButtonList.Add(tuto_humanlockB);
                    }
                    if (Save.Instance.unlocked_tutorial > 2)
                    {
                        ButtonList.Add(tuto_buffB);
                    }
                    else
                    {
                        ButtonList.Add(tuto_bufflockB);
                    }                   
                    break;
            }
        }

        /// <summary>
        /// Components and the menu song are set directly because the state change happens outside
        /// Update, where the transition checks of the menu and the music would not catch it.
        /// </summary>
        public static void GoBackToTutorialMenu()
        {
            State = MenuState.tutoriels;
            GetMenuComponents(State);
            MusicManager.PlaySong(MusicManager.menu, TimeSpan.Zero);
            game.InitGame();
        }

        /// <summary>
        /// Same direct setup as GoBackToTutorialMenu, but it lands on the main menu.
        /// </summary>
        public static void MainMenu()
        {
            State = MenuState.main;
            GetMenuComponents(State);
            MusicManager.PlaySong(MusicManager.menu, TimeSpan.Zero);
            game.InitGame();
        }

        /// <summary>
        /// Records high scores, writes the save and opens the game over screen directly.
        /// </summary>
        public static void GameOverMenu(int score, World.RunType run_type)
        {
            Console.WriteLine("GAME OVER");
            GameOverType = run_type;
            highscore = false;
            // A positive score can beat the pacifist or neutral record only for its own run type.
            // The overall HighScore is checked for every run, and any beaten record sets
            // highscore.
            if (run_type == World.RunType.pacifist && score > 0)
            {
                if (Save.Instance.HighPacificScore < score)
                {
                    Save.Instance.HighPacificScore = score;
                    highscore = true;
                }
            }
                
            else if (run_type == World.RunType.neutral && score > 0)
            {
                if (Save.Instance.HighNeutralScore < score)
                {
                    Save.Instance.HighNeutralScore = score;
                    highscore = true;
                }
            }
            
            if (Save.Instance.HighScore < score)
            {
                Save.Instance.HighScore = score;
                highscore = true;
            }

            Save.SaveGame();

            Menu.score = score;
            State = MenuState.gameover;
            // Components are set here rather than through GetMenuComponents. The opacity is zeroed
            // so Draw fades the background in from state_timer 0.
            BGSprite = gameoverBG;
            ButtonList = new List<Button>() { mainmenu2B };
            state_timer = 0;
            BGSprite.opacity = 0;
        }

        /// <summary>
        /// Draws the background or the in-play overlay first, then per-state extras behind the
        /// buttons, then every widget in ButtonList, then per-state text on top.
        /// </summary>
        public static void Draw(SpriteBatch spritebatch, World world)
        {
            if(State == MenuState.closed)
            {
                // The two translucent bars form the pause icon, placed next to the touch spot that
                // Update checks.
                spritebatch.Draw(rectangle, new Vector2(630, 18), new Rectangle(0, 0, 8, 23), Color.White*0.7f);
                spritebatch.Draw(rectangle, new Vector2(645, 18), new Rectangle(0, 0, 8, 23), Color.White*0.7f);

                if (Notifications.Count > 0)
                {
                    Notifications[0].Draw(spritebatch);
                }
            }
            else if(BGSprite != null)
            {
                BGSprite.ScreenDraw(spritebatch,new Vector2(0, 0));
            }

            
            switch (State)
            {
                case MenuState.pause:
                    // Outside tutorials, and once Rooms[0].index is above 1, the pause screen
                    // names the run: Pacifique with no kills, else Neutre with no innocents hit.
                    if (!world.is_tutorial && world.Rooms[0].index > 1)
                    {
                        if (world.KillCount == 0)
                        {
                            Game1.StringCenterDraw(spritebatch, Translator.Translate("Pacifique"), ElnevoFont, 35, Color.White, .3f);                        
                        }
                        else if (world.InnocentHitCount == 0)
                        {
                            Game1.StringCenterDraw(spritebatch, Translator.Translate("Neutre"), ElnevoFont, 35, Color.White, .3f);                        
                        }
                    }
                    break;

                case MenuState.gameover:
                    float img_opacity = 0;
                    // Background opacity rises from 0 at 500 ms to its 0.7 cap at 1200 ms; for
                    // example, it is 0.3 at 800 ms.
                    if(state_timer >= 500)
                    {
                        img_opacity = (state_timer- 500) / 1000f;
                    }
                    if(img_opacity > 0.7f) { img_opacity = 0.7f;  }
                    BGSprite.opacity = img_opacity;

                    // The two title sprites shake apart by an offset that decays as 1/t. At t 200
                    // the offset is cos(2)/0.02, about -20.8; at t 1000 it is cos(10)/0.1, about
                    // -8.4; past 1800 it is zero. A positive offset moves game left and over
                    // right.
                    int effect_timer = state_timer - 500; 
                    if (effect_timer < 0) { effect_timer = 0; }
                    float oscillation = (float)Math.Cos(effect_timer / 100f) / (0.0001f * effect_timer);
                    if (effect_timer > 1800) { oscillation = 0;  }

                    gamesprite.ScreenDraw(spritebatch, new Vector2(0 - oscillation, 0));
                    oversprite.ScreenDraw(spritebatch, new Vector2(620 + oscillation, 220));

                    // The button stays transparent until 2000 ms and reaches opacity 1 at 2500 ms.
                    mainmenu2B.button_sprite.opacity = (state_timer - 2000) / 500f;

                    Color tcolor = Color.White;
                    if (GameOverType == World.RunType.pacifist) tcolor = PacificColor;
                    else if (GameOverType == World.RunType.neutral) tcolor = NeutralColor;
                    // The score alpha starts rising at 1100 ms and is capped at 1 from 1600 ms.
                    spritebatch.DrawString(ElnevoFont, Translator.Translate("Score : ") + Convert.ToString(score), new Vector2(200, 400), tcolor* Math.Min((state_timer - 1100) / 500f, 1));

                    // The highscore text shows for the last 700 ms of each second of state_timer.
                    if (highscore && state_timer % 1000 > 300)
                    {
                        spritebatch.DrawString(ElnevoFont, Translator.Translate("highscore"), new Vector2(250, 590), Color.White * ((state_timer - 1100) / 500f), 0, Vector2.Zero, .4f, SpriteEffects.None, 0);
                    }
                    break;
            }


            foreach (Button b in ButtonList)
            {
                b.Draw(spritebatch);
            }

            switch (State)
            {
                case MenuState.main:
                    // While an unlocked tutorial is not yet done, an arrow bobs between y 350 and
                    // 450 in place of the tap prompt. Otherwise the prompt shows for 1000 ms out
                    // of every 1400.
                    if (Save.Instance.tutorials_done < Save.Instance.unlocked_tutorial)
                    {
                        tuto_arrow.ScreenCenterDraw(spritebatch, new Vector2(640, 350 + 100 * (float)Math.Abs(Math.Cos(state_timer / 200f))));
                    }
                    else if (state_timer % 1400 < 1000)
                    {
                        Game1.StringCenterDraw(spritebatch, Translator.Translate("tap_screen"), ElnevoFont, 250, Color.White, .5f);
                    }

                    Game1.StringCenterDraw(spritebatch, "Tutos", ElnevoFont, 670, Color.Black, .35f);
                    spritebatch.DrawString(ElnevoFont, "V1.2", new Vector2(5, 2), Color.Black * 0.4f, 0, Vector2.Zero, .2f, SpriteEffects.None, 0);

                    Game1.StringCenterDraw(spritebatch, Translator.Translate("Meilleur score : ") + Save.Instance.HighScore.ToString(), ElnevoFont, 450, Color.White, .3f);
                    if (Save.Instance.HighPacificScore > 0)
                    {
                        Game1.StringCenterDraw(spritebatch, Translator.Translate("Meilleur score pacifique : ") + Save.Instance.HighPacificScore.ToString(), ElnevoFont, 500, PacificColor, .3f);
                    }
                    if (Save.Instance.HighNeutralScore > 0)
                    {
                        Game1.StringCenterDraw(spritebatch, Translator.Translate("Meilleur score neutre : ") + Save.Instance.HighNeutralScore.ToString(), ElnevoFont, 550, NeutralColor, .3f);
                    }
                    break;

                case MenuState.tutoriels:

                    // A new marker goes over each tutorial button that is unlocked but not yet
                    // done, judged by comparing tutorials_done and unlocked_tutorial.
                    if (Save.Instance.tutorials_done == 0)
                    {
                        newsprite.ScreenCenterDraw(spritebatch, tuto_slimeB.Position + new Vector2(120, -100));
                    }
                    if (Save.Instance.tutorials_done <= 1 && Save.Instance.unlocked_tutorial > 1)
                    {
                        newsprite.ScreenCenterDraw(spritebatch, tuto_humanB.Position + new Vector2(120, -100));
                    }
                    if (Save.Instance.tutorials_done < 3 && Save.Instance.unlocked_tutorial == 3)
                    {
                        newsprite.ScreenCenterDraw(spritebatch, tuto_buffB.Position + new Vector2(120, -100));
                    }
                    break;

            }
        }
    }
}

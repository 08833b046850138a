/*
 * Plays background music through MonoGame's MediaPlayer, chosen from the menu state and the
 * player's form. LoadContent loads the menu, tutorial and three form songs, turns on looping,
 * takes the volume from the save and starts the menu song. Update, given the player, sets the
 * volume and reacts when Menu.State has just changed: it pauses, resumes or restarts the menu
 * song. During play it either keeps the tutorial song or calls ChangeMusic when the form differs
 * from oldform. ChangeMusic hands the switch to a new thread, and PlaySong records each song under
 * a lock shared by both threads.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using System;
using System.Threading;

namespace MaskGame
{
	public static class MusicManager
	{
        /// <summary>
        /// Last song passed to PlaySong; Update compares against it so the menu or tutorial song is
        /// not restarted.
        /// </summary>
        public static Song playedmusic = null;

        public static Song tuto_song;
        public static Song form1;
        public static Song form2;
        public static Song form3;
        public static Song menu;
        public static float user_music_volume;
        /// <summary>
        /// Multiplied with user_music_volume each Update. When set below 1, it climbs back by 0.05
        /// per call, so 0.5 returns to 1 after 10 calls.
        /// </summary>
        public static float special_music_volume = 1f;
        public static Player.PlayerForm form;
        /// <summary>
        /// Form seen on the last play frame. It starts as unhabited, so the first play frame with
        /// audible volume and another form triggers a switch.
        /// </summary>
        public static Player.PlayerForm oldform;

		public static void LoadContent(ContentManager Content)
        {
            tuto_song = Content.Load<Song>("music/editorsong");
            menu = Content.Load<Song>("music/phase 0 - menu");
			form1 = Content.Load<Song>("music/phase 1");
			form2 = Content.Load<Song>("music/phase 2");
			form3 = Content.Load<Song>("music/phase 3");

            special_music_volume = 1f;

            MediaPlayer.IsRepeating = true;
            oldform = Player.PlayerForm.unhabited;
            user_music_volume = Save.Instance.MusicVolume;
            MediaPlayer.Volume = user_music_volume;

            PlaySong(menu, TimeSpan.Zero);
		}

        public static void Update(Player player)
        {
            // The volume is rebuilt from both factors every call, so setting MediaPlayer.Volume
            // elsewhere lasts only until the next Update.
            MediaPlayer.Volume = user_music_volume* special_music_volume;
            form = player.CurrentForm;

            // The game over screen keeps the music stopped on every frame it is shown.
            if (Menu.State == Menu.MenuState.gameover)
            {
                MediaPlayer.Stop();
            }
            else if (Menu.State != Menu.PreviousState)
            {
                if (Menu.State == Menu.MenuState.gameover)
                {
                    MediaPlayer.Pause();
                }
                else if (Menu.State == Menu.MenuState.pause)
                {
                    MediaPlayer.Pause();
                }
                else if (Menu.State == Menu.MenuState.closed && Menu.PreviousState == Menu.MenuState.pause)
                {
                    MediaPlayer.Resume();
                }
                else if (Menu.State != Menu.MenuState.closed && Menu.State != Menu.MenuState.pause && Menu.State != Menu.MenuState.gameover && Menu.State != Menu.MenuState.settings)
                {
                    // Entering the main, tutorial, credits or masks screen restarts the menu song
                    // unless it is already the one recorded.
                    if (playedmusic != menu)
                    {
                        PlaySong(menu, TimeSpan.Zero);
                    }
                }
            }
            else
            {
                if (Menu.State == Menu.MenuState.closed)
                {
                    // Rooms with an ID below 1000 use form music; rooms with higher IDs keep the
                    // tutorial song playing.
                    if (player.ObjectRoom.ID < 1000)
                    {
                        // With the volume at zero no switch happens, and oldform still updates
                        // below, so a form change made while muted keeps the old song until the
                        // next change.
                        if (form != oldform && MediaPlayer.Volume > 0)
                        {
                            ChangeMusic();
                        }
                    }
                    else
                    {
                        if (playedmusic != tuto_song)
                        {
                            PlaySong(tuto_song, TimeSpan.Zero);
                        }
                    }
                }
            }
            if (special_music_volume < 1)
            {
                special_music_volume += 0.05f;
            }
            if (special_music_volume > 1) special_music_volume = 1;

            // This is updated last, and only on frames of play that ran the form check above, so
            // a form change made just before a menu opens is still seen once play goes on.
            if (Menu.State == Menu.MenuState.closed && Menu.PreviousState == Menu.MenuState.closed) oldform = form;
        }

        public static void ChangeMusic()
        {
            Console.WriteLine("SWITCH FORM MUSIC");
            // MusicSwitch runs on its own thread and reads the shared form field at the moment it
            // runs.
            Thread thread = new Thread(MusicSwitch);
            thread.Start();
        }

        private async static void MusicSwitch()
        {
            Console.WriteLine("SWITCH FORM MUSIC THREAD");
            // The current position is carried over, so the new form song continues at the same
            // time offset. The dead form stops the music, and any other form leaves the current
            // song playing.
            TimeSpan playtime = MediaPlayer.PlayPosition;

            if (form == Player.PlayerForm.slug)
            {
                PlaySong(form1, playtime);
            }
            else if (form == Player.PlayerForm.human)
            {
                PlaySong(form2, playtime);
            }
            else if (form == Player.PlayerForm.buff)
            {
                PlaySong(form3, playtime);
            }
            else if (form == Player.PlayerForm.dead)
            {
                MediaPlayer.Stop();
            }
        }

        public static void UpdateUserVolume(float v)
        {
            user_music_volume = v;
        }

        static readonly object song_lock = new object();

        /// <summary>
        /// The form switch thread and the game thread both play songs here; the lock keeps the
        /// recorded song the one that plays.
        /// </summary>
        public static void PlaySong(Song song, TimeSpan timeSpan)
        {
            lock (song_lock)
            {
                playedmusic = song;
                try
                {
                    MediaPlayer.Play(song, timeSpan);              
                }
                catch
                {
                    // A failed play only logs the song name; playedmusic still records the song.
                    Console.WriteLine(song.Name);
                }            
            }
        }

        public static void Pause()
        {
            MediaPlayer.Pause();
        }

        public static void Resume()
        {
            MediaPlayer.Resume();
        }
    }
}

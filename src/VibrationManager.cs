/*
 * Collects vibration requests during a frame and plays only the longest one once per Update. It
 * vibrates through the Android Vibrator service obtained in Initialize, so Initialize must run
 * first.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xamarin.Essentials;
using System.Threading;

namespace MaskGame
{
    public static class VibrationManager
    {
        private static Thread VibrateThread;

        public static bool EnableVibration = true;

        

        static Context myContext;

        static Vibrator vibrator;

        static int vibrationtime = 0;

        static List<int> Vibrations = new List<int>();

        public static void Initialize(Context context)
        {
            myContext = context;
            vibrator = (Vibrator)context.GetSystemService(Context.VibratorService);
        }


        public static void Vibrate(int milliseconds)
        {
            // Only queues the request; nothing vibrates until Update runs.
            Vibrations.Add(milliseconds);
        }


        public static void Update(GameTime gameTime)
        {
            if(Vibrations.Count() > 0)
            {
                // Requests of 30 and 80 in one frame give a single 80 ms vibration.
                vibrationtime = Vibrations.Max();

                // The queue is cleared even when vibration is disabled, so requests made while it
                // is off are dropped.
                Vibrations = new List<int>();

                if (Save.Instance.EnableVibrations)
                {
                   
                    vibrator.Vibrate(vibrationtime);
                }


            }

            
            
        }

        public static void AntiLogicVibrate(int Milliseconds)
        {
            if (!Save.Instance.EnableVibrations)
            {
                vibrator.Vibrate(Milliseconds);
            }
        }

        public static void VibrateForThread()
        {
            // Uses the Xamarin.Essentials Vibration API with the length last chosen by Update.
            Vibration.Vibrate(vibrationtime);
        }
    }
}

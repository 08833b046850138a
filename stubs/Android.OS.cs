// Stand-in for Android's Android.OS (Bundle and the Vibrator device): Android cannot be built here.
// The vibrator is a device, so this one writes each vibration's length to the console.
using System;

namespace Android.OS
{
    public class Bundle
    {
    }

    public class Vibrator
    {
        public void Vibrate(long milliseconds)
        {
            Console.WriteLine($"VIBRATE {milliseconds} ms");
        }
    }
}

// Stand-in for Android's start of the app: it does what Android does and no more. Android gives
// every app its personal folder, where the save lives; then it creates the activity and runs its
// OnCreate, which builds and runs the game.
using System;

namespace MaskGame
{
    public static class Launcher
    {
        public static void Main()
        {
            Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
            new Activity1().PerformCreate(null);
        }
    }
}

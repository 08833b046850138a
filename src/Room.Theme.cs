/*
 * Declares the Room.Theme enumeration, nine named values nested inside the partial Room class and
 * reached as Room.Theme.
 */
using MaskGame;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;

namespace MaskGame
{
    public partial class Room
    {
        public enum Theme
        {
            lab,
            pipe,
            bedrock,
            tuto,
            plant,
            car,
            mess,
            white,
            japan,

        }
    }

    


}

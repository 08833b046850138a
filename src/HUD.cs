/*
 * Draws the heads-up display: the juice bar first, then a row of weapon icons on top of it.
 * LoadContent must run before Draw, since it fills the icon list and the two public icon fields.
 * Update only forwards to JuiceBar. Draw lays out only the enabled icons, from left to right.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;

namespace MaskGame
{
    static class HUD
    {
        public static void LoadContent(ContentManager Content)
        {
            JuiceBar.LoadContent(Content);
            SabreIcon = new Icon(new Sprite(Content.Load<Texture2D>("menu/saber_icon"),2, 1), false);
            Icons.Add(SabreIcon);
            ShotgunIcon = new Icon(new Sprite(Content.Load<Texture2D>("menu/shotgun_icon"),2, 1), false);
            Icons.Add(ShotgunIcon);
        }
        /// <summary>
        /// The order of insertion sets the left-to-right order in Draw, so the sabre always comes
        /// before the shotgun.
        /// </summary>
        static List<Icon> Icons = new List<Icon>();
        public static Icon SabreIcon;
        public static Icon ShotgunIcon;

        internal static void Update(GameTime gameTime, Player player, World world)
        {
            JuiceBar.Update(gameTime, player, world);
        }

        internal static void Draw(SpriteBatch spriteBatch)
        {
            JuiceBar.Draw(spriteBatch);
            // i counts only enabled icons, so a disabled icon leaves no gap. With only the shotgun
            // enabled it is drawn at x=180; with both enabled the shotgun moves to x=296.
            int i = 0;
            foreach(Icon icon in Icons)
            {
                if (icon.enabled)
                {
                    icon.Draw(spriteBatch, new Vector2(180 + 116 * i, 50));
                    i += 1;
                }
            }
        }
    }

    public class Icon
    {
        public Sprite Sprite;
        public bool enabled;
        /// <summary>
        /// Icons start disabled unless state is passed as true.
        /// </summary>
        public Icon(Sprite CurrentSprite, bool state = false)
        {
            enabled = state;
            Sprite = CurrentSprite;
        }
        public void Draw(SpriteBatch spriteBatch, Vector2 Position)
        {
            Sprite.ScreenDraw(spriteBatch, Position);
        }
    }
}

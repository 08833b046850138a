/*
 * Shows the player's juice as a bar that fills across the range that belongs to the current form.
 * Update caches the player and world, picks the bar sprite, interior texture and juice range for
 * the form, and computes fullness. Draw reads those cached values, so Update must run before the
 * first Draw. A scroll timer, which advances faster for bigger forms, drives a shader on the bar.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Linq;

namespace MaskGame
{
    static class JuiceBar
    {
        static Sprite empty_bar;
        static Sprite empty_bar1;
        static Sprite empty_bar2;
        static Sprite empty_bar3;
        static Texture2D texture_bar;
        static Texture2D texture_bar1;
        static Texture2D texture_bar2;
        static Texture2D texture_bar3;
        static Texture2D jam_texture;

        static Player saved_player;
        static World world;

        /// <summary>
        /// Each range is (low, high) juice. They meet at 60 and 120, so each form maps its own
        /// slice of juice onto 0 to 1.
        /// </summary>
        public static Vector2 SlugRange = new Vector2(0, 60);
        public static Vector2 HumanRange = new Vector2(60, 120);
        public static Vector2 BuffRange = new Vector2(120, 170);
        public static void LoadContent(ContentManager Content)
        {
            empty_bar1 = new Sprite(Content.Load<Texture2D>("menu/juicebar1"), 2,1);
            texture_bar1 = Content.Load<Texture2D>("menu/juicebar1_interior");
            empty_bar2 = new Sprite(Content.Load<Texture2D>("menu/juicebar2"),2 ,1);
            texture_bar2 = Content.Load<Texture2D>("menu/juicebar2_interior");
            empty_bar3 = new Sprite(Content.Load<Texture2D>("menu/juicebar3"), 2 ,1);
            texture_bar3 = Content.Load<Texture2D>("menu/juicebar3_interior");
            Jam = Content.Load<Effect>("JamStatic");
            jam_texture = Content.Load<Texture2D>("menu/juicebar_texture");
            empty_bar = empty_bar1;
            texture_bar = texture_bar1;
        }
        static float juice;
        public static float fullness;
        public static Vector2 JuiceRange;
        static float timer = 0;
        public static void Update(GameTime gameTime,Player player, World world)
        {
            saved_player = player;
            JuiceBar.world = world;
            juice = player.juice;
            // The timer step per update is 0.4 for slug, 1 for human and 2.8 for buff. Other forms
            // leave it unchanged.
            if (player.CurrentForm == Player.PlayerForm.slug) { timer += 0.4f; JuiceRange = SlugRange; empty_bar = empty_bar1; texture_bar = texture_bar1; }
            else if (player.CurrentForm == Player.PlayerForm.human) { timer += 1; JuiceRange = HumanRange; empty_bar = empty_bar2; texture_bar = texture_bar2; }
            else if (player.CurrentForm == Player.PlayerForm.buff) { timer += 2.8f; JuiceRange = BuffRange; empty_bar = empty_bar3; texture_bar = texture_bar3; }
            else { JuiceRange = new Vector2(-999, 999); }
            // Fullness is not clamped. A human with 90 juice gets (90-60)/60 = 0.5. At 130 juice
            // it gets 70/60, about 1.17, which IsFull reports. Below 60 it turns negative, which
            // IsEmpty reports.
            fullness = (juice- JuiceRange.X) / (JuiceRange.Y - JuiceRange.X);
            // The timer wraps at 180, so the scroll value passed in Draw stays between 0 and 1.
            if (timer>=180) { timer = 0; }
        }
        public static bool IsFull { get { return fullness >= 1; } }
        public static bool IsEmpty { get { return fullness < 0; } }
        static Effect Jam;
        public static void Draw(SpriteBatch spriteBatch)
        {
            Jam.Parameters["jam_texture"].SetValue(jam_texture);
            Jam.Parameters["scroll"].SetValue(timer / 180 % 1);
            Jam.CurrentTechnique.Passes[0].Apply();
            if (saved_player.CurrentForm != Player.PlayerForm.dead && saved_player.CurrentForm != Player.PlayerForm.unhabited && world.is_tutorial == false)
            {
                empty_bar.ScreenDraw(spriteBatch, new Vector2(50, 30));
                // quantity is the number of interior rows to show, from 3 up to 163. At fullness
                // 0.5 it is 3+80 = 83, so the source starts at row 105. At scale 2 the draw starts
                // at y = 30+210 = 240, which keeps the fill aligned with the bottom of the bar.
                float quantity = 3 + (int)(Math.Min(fullness, 1) * 160);
                int max = 188;
                spriteBatch.Draw(texture_bar, new Vector2(50, 30 + 2 * (max-quantity)), new Rectangle(0,(int)(max - quantity), texture_bar.Width, (int)quantity), Color.White,0,new Vector2(0,0),2,SpriteEffects.None, 1);
            }
        }
    }
}

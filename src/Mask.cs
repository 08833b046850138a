/*
 * Loads one sprite per mask texture, plus an unlock sound, into shared static fields. Mask
 * instances are then built by mapping a numeric ID to one of those sprites, a draw offset and a
 * slot in a separate display order. LoadContent must run before any Mask is constructed, since the
 * constructor only picks among static fields that stay null until then. UnlockMask links masks to
 * the save data: it notifies and plays a sound only the first time an index is unlocked, then
 * stores the flag, saves and sets the player's mask sprite.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace MaskGame
{
    public class Mask
    {
        /// <summary>
        /// Number of IDs the constructor's switch handles, 0 through 23, so it must change together
        /// with the cases below.
        /// </summary>
        public static int masks_number = 24;

        /// <summary>
        /// Filled once by LoadContent and shared by every Mask instance; each constructor case only
        /// selects one of these fields.
        /// </summary>
        private static Sprite regular_mask;
        private static  Sprite bear_mask;
        private static Sprite dog_mask;
        private static Sprite tear_mask;
        private static Sprite dirt_mask;
        private static Sprite red_mask;
        private static Sprite paix_mask;
        private static Sprite sleep_mask;
        private static Sprite stoplight_mask;
        private static Sprite lab_mask;
        private static Sprite plant_mask;
        private static Sprite demon_mask;
        private static Sprite vener_mask;
        private static Sprite heart_mask;
        private static Sprite arrow_mask;
        private static Sprite sugar_mask;
        private static Sprite body_mask;
        private static Sprite scarlet_mask;
        private static Sprite dino_mask;
        private static Sprite casquette_mask;
        private static Sprite book_mask;
        private static Sprite lucky_mask;
        private static Sprite neutral_mask;

        /// <summary>
        /// Played by UnlockMask when an index is unlocked for the first time.
        /// </summary>
        public static SoundEffect NewMaskSound;

        /// <summary>
        /// Public, unlike the other sprite fields, and also the sprite that ID 1 receives in the
        /// constructor.
        /// </summary>
        public static Sprite unknown_mask;

        public Sprite sprite;
        /// <summary>
        /// Set per ID in the constructor; several IDs use zero and the rest use small positive x/y
        /// shifts such as (10, 0) or (17, 15).
        /// </summary>
        public Vector2 MaskOffset;

        public int ID;
        /// <summary>
        /// An ordering separate from ID: across IDs 0 to 23 the values cover 0 to 23 once each, so
        /// ID 3 sorts second (1) and ID 12 last (23).
        /// </summary>
        public int DisplayIndex;



        public string clue;
        public string description;


        /// <summary>
        /// Wraps each of 24 textures under "masks/" in a Sprite with the same 1f and 1 arguments
        /// and loads the unlock sound. Content.Load throws if an asset is missing, so every name
        /// here must exist in the content project.
        /// </summary>
        public static void LoadContent(ContentManager Content)
        {
            regular_mask = new Sprite(Content.Load<Texture2D>("masks/regular_mask"), 1f, 1);
            bear_mask = new Sprite(Content.Load<Texture2D>("masks/bear_mask"), 1f, 1);
            unknown_mask = new Sprite(Content.Load<Texture2D>("masks/unknown_mask"), 1f, 1);
            tear_mask = new Sprite(Content.Load<Texture2D>("masks/tear_mask"), 1f, 1);
            dog_mask = new Sprite(Content.Load<Texture2D>("masks/dog_mask"), 1f, 1);
            dirt_mask = new Sprite(Content.Load<Texture2D>("masks/dirt_mask"), 1f, 1);
            red_mask = new Sprite(Content.Load<Texture2D>("masks/red_mask"), 1f, 1);
            paix_mask = new Sprite(Content.Load<Texture2D>("masks/paix_mask"), 1f, 1);
            sleep_mask = new Sprite(Content.Load<Texture2D>("masks/sleep_mask"), 1f, 1);
            stoplight_mask = new Sprite(Content.Load<Texture2D>("masks/stoplight_mask"), 1f, 1);
            lab_mask = new Sprite(Content.Load<Texture2D>("masks/lab_mask"), 1f, 1);
            plant_mask = new Sprite(Content.Load<Texture2D>("masks/plant_mask"), 1f, 1);
            vener_mask = new Sprite(Content.Load<Texture2D>("masks/vener_mask"), 1f, 1);
            demon_mask = new Sprite(Content.Load<Texture2D>("masks/demon_mask"), 1f, 1);
            heart_mask = new Sprite(Content.Load<Texture2D>("masks/heart_mask"), 1f, 1);
            arrow_mask = new Sprite(Content.Load<Texture2D>("masks/arrow_mask"), 1f, 1);
            sugar_mask = new Sprite(Content.Load<Texture2D>("masks/sugar_mask"), 1f, 1);
            body_mask = new Sprite(Content.Load<Texture2D>("masks/body_mask"), 1f, 1);
            scarlet_mask = new Sprite(Content.Load<Texture2D>("masks/scarlet_mask"), 1f, 1);
            dino_mask = new Sprite(Content.Load<Texture2D>("masks/dino_mask"), 1f, 1);
            casquette_mask = new Sprite(Content.Load<Texture2D>("masks/casquette_mask"), 1f, 1);
            book_mask = new Sprite(Content.Load<Texture2D>("masks/book_mask"), 1f, 1);
            lucky_mask = new Sprite(Content.Load<Texture2D>("masks/lucky_mask"), 1f, 1);
            neutral_mask = new Sprite(Content.Load<Texture2D>("masks/neutral_mask"), 1f, 1);
            NewMaskSound = Content.Load<SoundEffect>("masks/new_mask");
        }

        /// <summary>
        /// Any ID outside 0 to 23 matches no case, leaving sprite null, MaskOffset zero and
        /// DisplayIndex 0, the same DisplayIndex as ID 0. Example: new Mask(10) takes the plant
        /// sprite, offset (17, 15) and DisplayIndex 14.
        /// </summary>
        public Mask(int ID)
        {
            this.ID = ID;
            switch (ID)
            {
                case 0:
                    sprite = regular_mask;
                    MaskOffset = Vector2.Zero;
                    DisplayIndex = 0;
                    break;
                case 1:
                    // ID 1 reuses the public placeholder sprite rather than a dedicated texture.
                    sprite = unknown_mask;
                    MaskOffset = Vector2.Zero;
					DisplayIndex = 2;
					break;

                case 2:
                    sprite = bear_mask;
                    MaskOffset = new Vector2(10, 0);
					DisplayIndex = 3;
					break;

                case 3:
                    sprite = tear_mask;
                    MaskOffset = Vector2.Zero;
					DisplayIndex = 1;
					break;

                case 4:
                    sprite = dog_mask;
                    MaskOffset = new Vector2(10, 0);
					DisplayIndex = 8;
					break;

                case 5:
                    sprite = dirt_mask;
                    MaskOffset = new Vector2(0, 0);
					DisplayIndex = 5;
					break;

                case 6:
                    sprite = paix_mask;
                    MaskOffset = new Vector2(5, 7);
					DisplayIndex = 10;
					break;

                case 7:
                    sprite = sleep_mask;
                    MaskOffset = new Vector2(12, 0);
					DisplayIndex = 4;
					break;

                case 8:
                    sprite = red_mask;
                    MaskOffset = new Vector2(0, 0);
					DisplayIndex = 12;
					break;

                case 9:
                    sprite = lab_mask;
                    MaskOffset = new Vector2(5, 10);
					DisplayIndex = 13;
					break;

                case 10:
                    sprite = plant_mask;
                    MaskOffset = new Vector2(17, 15);
					DisplayIndex = 14;
					break;
                case 11:
                    sprite = stoplight_mask;
                    MaskOffset = new Vector2(3, 0);
					DisplayIndex = 15;
					break;
                case 12:
                    sprite = demon_mask;
                    MaskOffset = new Vector2(0, 13);
					DisplayIndex = 23;
					break;
                case 13:
                    sprite = vener_mask;
                    MaskOffset = new Vector2(4, 0);
					DisplayIndex = 16;
					break;
                case 14:
                    sprite = heart_mask;
                    MaskOffset = new Vector2(8, 0);
					DisplayIndex = 11;
					break;

                case 15:
                    sprite = arrow_mask;
                    MaskOffset = new Vector2(3, 12);
					DisplayIndex = 7;
					break;

                case 16:
                    sprite = body_mask;
                    MaskOffset = new Vector2(0, 0);
					DisplayIndex = 17;
					break;

                case 17:
                    sprite = sugar_mask;
                    MaskOffset = new Vector2(0, 3);
					DisplayIndex = 6;
					break;

                case 18:
                    sprite = scarlet_mask;
                    MaskOffset = new Vector2(0, 13);
					DisplayIndex = 18;
					break;
                case 19:
                    sprite = dino_mask;
                    MaskOffset = new Vector2(2, 3);
					DisplayIndex = 19;
					break;
                case 20:
                    sprite = casquette_mask;
                    MaskOffset = new Vector2(15, 10);
					DisplayIndex = 20;
					break;
                case 21:
                    sprite = book_mask;
                    MaskOffset = new Vector2(16, 12);
					DisplayIndex = 21;
					break;
                case 22:
                    sprite = lucky_mask;
                    MaskOffset = new Vector2(0, 1);
					DisplayIndex = 22;
					break;

                case 23:
                    sprite = neutral_mask;
                    MaskOffset = new Vector2(10, 3);
					DisplayIndex = 9;
					break;

            }
        }

        /// <summary>
        /// Creates a fresh Mask on every call with no caching; the result depends only on i and the
        /// static sprites.
        /// </summary>
        public static Mask GetMask(int i)
        {
            return new Mask(i);
        }

        /// <summary>
        /// i must be a valid index into Save.Instance.MasksUnlock, and LoadContent must have run so
        /// the sound and sprites are set.
        /// </summary>
        public static void UnlockMask(int i)
        {
            // Checking the flag before setting it limits the notification and sound to the first
            // unlock; later calls for the same index skip them.
            if (!Save.Instance.MasksUnlock[i])
            {
                Menu.Notifications.Add(new CustomNotification(Translator.Translate("new_mask")));

                SoundEffectPlayer.Play(NewMaskSound, 1, 0);
            }

            // Runs even when the mask was already unlocked, so every call writes the flag again
            // and saves the game.
            Save.Instance.MasksUnlock[i] = true;
            Save.SaveGame();

			// Builds a temporary Mask only to read its sprite, so the player switches to the mask
			// even if it was already owned.
			Player.MaskSprite = GetMask(i).sprite;

		}

        public void Draw(SpriteBatch spriteBatch)
        {
        }

    }
}

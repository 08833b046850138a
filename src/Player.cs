/*
 * Runs the player character: it starts unhabited with its mask held above the body, becomes a slug
 * once the mask drops near the feet, and later moves between slug, human and buff forms when
 * JuiceBar reports full or empty. Each Update advances the form and state frame counters and runs
 * a per-form state machine driven by Input. It then applies death, form changes and the juice cap,
 * picks the sprite for the resulting state, and resolves contact with enemies, cars, bullets,
 * pickups and pushing objects. Only after all that does it hand over to the base step and rebuild
 * the attack hitbox. CheckCollisions moves the feet one axis at a time against solid objects and
 * the world, and DrawBody and DrawMask draw the body through the Jam effect with the mask trailing
 * it. LoadContent must run before any Player is built, because the constructor reads the static
 * sprites and hurtbox sizes it sets.
 */
namespace MaskGame
{
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Audio;
	using Microsoft.Xna.Framework.Content;
	using Microsoft.Xna.Framework.Graphics;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Overrides Update, CheckCollisions and CheckForRoomChange from PhysicalObject. Update calls
	/// base.Update only after its own state logic and contact handling, so every velocity change
	/// made this frame is in place before that step runs.
	/// </summary>
	public class Player : PhysicalObject
	{
		/// <summary>
		/// The base receives the static slime_hurtboxSize, so LoadContent must already have set it.
		/// The spawn point passed to base is then overwritten by FeetPosition (200, -1). Weapon
		/// flags, HUD icons, the double-tap wait counter and the special music volume are all reset
		/// here because they are static values that persist between Player instances.
		/// </summary>
		public Player(Room SpawnRoom) : base(SpawnRoom, Player.slime_hurtboxSize, SpawnRoom.Entrance - new Vector2(0f, 1f), false)
		{
			this.ObjectRoom = SpawnRoom;
			this.FeetPosition = new Vector2(200f, -1f);
			this.CurrentState = Player.PlayerState.unhabited;
			this.CurrentForm = Player.PlayerForm.unhabited;
			this.human_idle_count = 0;
			this.juice = 20f;
			this.MaskPosition = this.FeetPosition;
			this.WallBounceFactor = 0f;
			this.GroundBounceFactor = 0f;
			this.GroundFactor = 0.95f;
			this.Gravity = 1.1f;
			this.CurrentSprite = Player.unhabited;
			// MaskSprite is static, so every Player shares it; it begins as mask 0 and ChangeMask
			// replaces it later.
			Player.MaskSprite = Mask.GetMask(0).sprite;
			this.MaskSpriteOffset = Mask.GetMask(0).MaskOffset;
			// A mask Y of -10000 keeps the mask outside the 500-unit band the unhabited form
			// checks, so it stays still until MaskFall moves it.
			this.MaskPosition = new Vector2(this.FeetPosition.Y, -10000f);
			this.HurtboxSize = Player.slime_hurtboxSize;
			this.Velocity = new Vector2(0f, 0f);
			this.PlayerDirection = 1;
			this.dog_pet_count = 0;
			this.peace_mask_obtained = false;
			this.arrow_mask_obtained = false;
			this.neutral_mask_obtained = false;
			this.has_saber = false;
			this.has_shotgun = false;
			HUD.SabreIcon.enabled = this.has_saber;
			HUD.ShotgunIcon.enabled = this.has_shotgun;
			this.current_best_score = 0;
			Input.double_tap_waiting_frames = 0;
			MusicManager.special_music_volume = 1f;
		}

		/// <summary>
		/// Update switches on this value first. Unhabited waits for the mask to land, dead parks
		/// the body far away, and slug, human and buff each run their own state switch.
		/// </summary>
		public enum PlayerForm
		{
			unhabited,
			dead,
			slug,
			human,
			buff,
			shoot
		}

		/// <summary>
		/// Each form handles only some of these states. A state that a form's switch lacks does
		/// nothing in the state machine and keeps the sprite it already had, because the sprite
		/// selection also has no branch for it.
		/// </summary>
		public enum PlayerState
		{
			unhabited,
			idle,
			run,
			charge_jump,
			jump,
			land,
			attack,
			slime_to_human,
			human_to_slime,
			air_attack,
			human_to_buff,
			buff_to_human,
			roll,
			recover,
			crouch,
			pet
		}

		/// <summary>
		/// Used only for the random third argument of the pickup sound; every other random value
		/// comes from PhysicalObject.r.
		/// </summary>
		private Random random = new Random();

		/// <summary>
		/// Counts Update calls since CurrentForm last changed and reads 0 on the first update of a
		/// new form. The buff drain, the human attack juice loss and the shader scroll all read it.
		/// </summary>
		public int form_frames { get; private set; }

		/// <summary>
		/// Counts Update calls since CurrentState last changed, in the same way. In the idle
		/// states, reaching exactly 2000 unlocks a mask, and a state change resets the count and
		/// restarts that wait.
		/// </summary>
		public int state_frames { get; private set; }

		/// <summary>
		/// Anyone can read it, but only Player writes it. Outside the tutorial, Update clamps it to
		/// JuiceBar.BuffRange.Y and calls Death once it is 0 or below.
		/// </summary>
		public float juice
		{
			get
			{
				return this.juice_value;
			}

			private set
			{
				this.juice_value = value;
			}
		}

		/// <summary>
		/// Fills statics shared by every Player. It loads textures, sounds and the Jam effect,
		/// gives each body sprite its per-frame mask offsets, and sets the three hurtbox sizes.
		/// Call it once before any constructor runs.
		/// </summary>
		public static void LoadContent(ContentManager Content)
		{
			Player.Jam = Content.Load<Effect>("Jam2");
			Player.jam_texture = Content.Load<Texture2D>("player/slime_texture");
			Player.unhabited = new Sprite(4, 181, 60, 85, Content.Load<Texture2D>("player/unhabited_juice"), 1f, false, false, 1, 0);
			Player.slug_walk = new Sprite(4, 181, 60, 85, Content.Load<Texture2D>("player/maskrampantslide"), 1f, false, false, 1, 0);
			Player.slug_idle = new Sprite(4, 181, 60, 150, Content.Load<Texture2D>("player/maskrampant_idle"), 1f, true, false, 1, 0);
			Player.slug_charge = new Sprite(4, 196, 60, 50, Content.Load<Texture2D>("player/maskrampant_charge"), 1f, false, false, 1, 0);
			Player.slug_hold = new Sprite(2, 187, 60, 220, Content.Load<Texture2D>("player/maskrampant_hold"), 1f, true, false, 1, 0);
			Player.slug_rise = new Sprite(1, 200, 128, 220, Content.Load<Texture2D>("player/maskrampant_rise"), 1f, true, false, 1, 0);
			Player.slug_top = new Sprite(1, 200, 128, 80, Content.Load<Texture2D>("player/maskrampant_top"), 1f, true, false, 1, 0);
			Player.slug_fall = new Sprite(1, 200, 128, 220, Content.Load<Texture2D>("player/maskrampant_fall"), 1f, true, false, 1, 0);
			Player.slug_attack = new Sprite(3, 181, 60, 50, Content.Load<Texture2D>("player/maskramapant_attack"), 1f, false, false, 1, 0);
			Player.slug_charge_attack = new Sprite(3, 181, 60, 40, Content.Load<Texture2D>("player/maskrampant_charge_attack"), 1f, false, false, 1, 0);
			Player.slug_land = new Sprite(4, 151, 35, 50, Content.Load<Texture2D>("player/maskrampant_land"), 1f, false, false, 1, 0);
			Player.slug_punch_down = new Sprite(1, 200, 128, 220, Content.Load<Texture2D>("player/maskrampant_punch_fall"), 1f, true, false, 1, 0);
			Player.slime_to_human = new Sprite(18, 161, 153, 60, Content.Load<Texture2D>("player/slime_to_human"), 1f, false, false, 1, 0);
			Player.human_to_slime = new Sprite(6, 161, 153, 70, Content.Load<Texture2D>("player/human_to_slim"), 1f, false, false, 1, 0);
			Player.human_walk = new Sprite(10, 129, 148, 100, Content.Load<Texture2D>("player/human_walk"), 1f, true, false, 1, 0);
			Player.human_bell = new Sprite(8, 129, 148, 125, Content.Load<Texture2D>("player/human_bell"), 1f, true, false, 1, 0);
			Player.human_to_bell = new Sprite(1, 129, 148, 150, Content.Load<Texture2D>("player/human_to_bell"), 1f, true, false, 1, 0);
			Player.human_idle2 = new Sprite(8, 128, 148, 110, Content.Load<Texture2D>("player/human_idle2"), 1f, true, false, 1, 0);
			Player.human_charge = new Sprite(2, 129, 148, 110, Content.Load<Texture2D>("player/human_charge_jump"), 1f, false, false, 1, 0);
			Player.human_hold = new Sprite(6, 129, 148, 100, Content.Load<Texture2D>("player/human_hold"), 1f, true, false, 1, 0);
			Player.human_rise = new Sprite(1, 129, 198, 50, Content.Load<Texture2D>("player/human_rise"), 1f, true, false, 1, 0);
			Player.human_top = new Sprite(1, 129, 198, 100, Content.Load<Texture2D>("player/human_top"), 1f, true, false, 1, 0);
			Player.human_fall = new Sprite(2, 129, 198, 200, Content.Load<Texture2D>("player/human_fall"), 1f, true, false, 1, 0);
			Player.human_air_attack = new Sprite(3, 129, 198, 90, Content.Load<Texture2D>("player/human_air_attackl"), 1f, false, false, 1, 0);
			Player.human_punch = new Sprite(2, 169, 198, 200, Content.Load<Texture2D>("player/human_punch"), 1f, false, false, 1, 0);
			Player.human_charge_punch = new Sprite(16, 169, 198, 180, Content.Load<Texture2D>("player/human_charge_punch"), 1f, false, false, 1, 0);
			Player.human_pet = new Sprite(12, 229, 148, 140, Content.Load<Texture2D>("player/human_pet"), 1f, false, false, 1, 0);
			Player.human_saber = new Sprite(1, 269, 204, 100, Content.Load<Texture2D>("player/human_saber"), 1f, false, false, 1, 0);
			Player.human_charge_saber = new Sprite(5, 270, 206, 250, Content.Load<Texture2D>("player/human_charge_saber"), 1f, false, false, 1, 0);
			Player.human_after_saber = new Sprite(2, 270, 206, 110, Content.Load<Texture2D>("player/human_after_saber"), 1f, false, false, 1, 0);
			Player.human_to_buff = new Sprite(20, 208, 197, 50, Content.Load<Texture2D>("player/human_to_buff"), 1f, false, false, 1, 0);
			Player.buff_to_human = new Sprite(7, 208, 254, 130, Content.Load<Texture2D>("player/buff_to_human"), 1f, false, false, 1, 0);
			Player.buff_idle = new Sprite(8, 148, 154, 130, Content.Load<Texture2D>("player/buff_idle"), 1f, true, false, 1, 0);
			Player.buff_walk = new Sprite(10, 193, 172, 90, Content.Load<Texture2D>("player/buff_walk"), 1f, true, false, 1, 0);
			Player.buff_charge = new Sprite(3, 223, 197, 120, Content.Load<Texture2D>("player/buff_charge_jump"), 1f, false, false, 1, 0);
			Player.buff_hold = new Sprite(2, 223, 197, 120, Content.Load<Texture2D>("player/buff_hold_jump"), 1f, true, false, 1, 0);
			Player.buff_roll = new Sprite(3, 223, 197, 80, Content.Load<Texture2D>("player/buff_roll"), 1f, true, false, 1, 0);
			// These sprites use the shorter Sprite constructor, and each gets a one-entry
			// MaskRelativePosition list below.
			Player.buff_raise = new Sprite(Content.Load<Texture2D>("player/buff_raise"), 1f, 1);
			Player.buff_top = new Sprite(Content.Load<Texture2D>("player/buff_top"), 1f, 1);
			Player.buff_fall = new Sprite(Content.Load<Texture2D>("player/buff_fall"), 1f, 1);
			Player.buff_kick = new Sprite(Content.Load<Texture2D>("player/buff_kick"), 1f, 1);
			Player.buff_recover = new Sprite(Content.Load<Texture2D>("player/buff_recover"), 1f, 1);
			Player.buff_hard_land = new Sprite(2, 223, 225, 150, Content.Load<Texture2D>("player/buff_hard_landt"), 1f, false, false, 1, 0);
			Player.buff_punch = new Sprite(2, 247, 154, 100, Content.Load<Texture2D>("player/buff_punch"), 1f, false, false, 1, 0);
			Player.buff_punch_recover = new Sprite(Content.Load<Texture2D>("player/buff_punch_recover"), 1f, 1);
			Player.buff_punch_before = new Sprite(Content.Load<Texture2D>("player/buff_punch_before"), 1f, 1);
			Player.buff_punch_smear = new Sprite(Content.Load<Texture2D>("player/buff_punch_smear"), 1f, 1);
			Player.buff_before_crouch = new Sprite(Content.Load<Texture2D>("player/buff_before_crouch"), 1f, 1);
			Player.buff_before_kick = new Sprite(Content.Load<Texture2D>("player/buff_kick_before"), 1f, 1);
			Player.buff_crouch = new Sprite(Content.Load<Texture2D>("player/buff_crouch"), 1f, 1);
			Player.buff_shotgun = new Sprite(2, 208, 154, 50, Content.Load<Texture2D>("player/buff_shotgun"), 1f, false, false, 1, 0);
			Player.slime_slide = Content.Load<SoundEffect>("player/slime_slide");
			Player.slime_land = Content.Load<SoundEffect>("player/slime_land");
			Player.slime_small_sound = Content.Load<SoundEffect>("player/slime_small_sound");
			Player.woosh = Content.Load<SoundEffect>("player/woosh");
			Player.getbit = Content.Load<SoundEffect>("player/getbit");
			Player.bell = Content.Load<SoundEffect>("player/cloche");
			Player.clap = Content.Load<SoundEffect>("player/clap");
			Player.saber = Content.Load<SoundEffect>("player/saber_sound");
			Player.lose_saber = Content.Load<SoundEffect>("weapons/lose_saber");
			Player.shotgun = Content.Load<SoundEffect>("player/shotgun");
			Player.jumplight = Content.Load<SoundEffect>("player/jump");
			Player.jumpheavy = Content.Load<SoundEffect>("player/jump");
			Player.bounce = Content.Load<SoundEffect>("player/bounce");
			Player.fallheavy = Content.Load<SoundEffect>("player/fallheavy");
			Player.game_over = Content.Load<SoundEffect>("music/game over");
			// Each list gives the mask's offset inside the sprite frame for each animation frame,
			// in frame order. DrawMask indexes the list by frameIndex, so a list needs an entry
			// for every frame the animation shows, or the lookup runs past its end.
			Player.slime_to_human.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(92f, 97f),
				new Vector2(90f, 97f),
				new Vector2(89f, 98f),
				new Vector2(87f, 71f),
				new Vector2(84f, 11f),
				new Vector2(80f, 6f),
				new Vector2(75f, 1f),
				new Vector2(73f, 4f),
				new Vector2(73f, 4f),
				new Vector2(73f, 4f),
				new Vector2(73f, 4f),
				new Vector2(73f, 4f),
				new Vector2(73f, 4f),
				new Vector2(73f, 4f),
				new Vector2(73f, 4f),
				new Vector2(73f, 4f),
				new Vector2(73f, 4f),
				new Vector2(73f, 4f)
			};
			Player.human_to_slime.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(65f, 18f),
				new Vector2(72f, 46f),
				new Vector2(86f, 69f),
				new Vector2(97f, 80f),
				new Vector2(105f, 88f),
				new Vector2(117f, 93f)
			};
			Player.human_charge.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(58f, 24f),
				new Vector2(59f, 31f)
			};
			Player.human_hold.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(58f, 38f),
				new Vector2(58f, 40f),
				new Vector2(58f, 38f),
				new Vector2(58f, 40f),
				new Vector2(58f, 38f),
				new Vector2(58f, 40f)
			};
			// All twenty entries are equal, so the mask stays fixed within the frame for the whole
			// change into the buff form.
			Player.human_to_buff.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(87f, 14f),
				new Vector2(87f, 14f),
				new Vector2(87f, 14f),
				new Vector2(87f, 14f),
				new Vector2(87f, 14f),
				new Vector2(87f, 14f),
				new Vector2(87f, 14f),
				new Vector2(87f, 14f),
				new Vector2(87f, 14f),
				new Vector2(87f, 14f),
				new Vector2(87f, 14f),
				new Vector2(87f, 14f),
				new Vector2(87f, 14f),
				new Vector2(87f, 14f),
				new Vector2(87f, 14f),
				new Vector2(87f, 14f),
				new Vector2(87f, 14f),
				new Vector2(87f, 14f),
				new Vector2(87f, 14f),
				new Vector2(87f, 14f)
			};
			Player.buff_to_human.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(88f, 71f),
				new Vector2(88f, 74f),
				new Vector2(88f, 64f),
				new Vector2(87f, 73f),
				new Vector2(90f, 95f),
				new Vector2(94f, 102f),
				new Vector2(98f, 114f)
			};
			Player.slug_walk.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(117f, 6f),
				new Vector2(117f, 5f),
				new Vector2(117f, 4f),
				new Vector2(117f, 3f)
			};
			Player.slug_idle.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(117f, 3f),
				new Vector2(117f, 3f),
				new Vector2(117f, 3f),
				new Vector2(117f, 3f)
			};
			Player.slug_charge.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(86f, 5f),
				new Vector2(84f, 7f),
				new Vector2(82f, 10f),
				new Vector2(82f, 11f)
			};
			Player.slug_hold.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(82f, 11f),
				new Vector2(83f, 12f)
			};
			Player.slug_rise.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(88f, 19f)
			};
			Player.slug_top.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(88f, 19f)
			};
			Player.slug_fall.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(86f, 78f)
			};
			Player.slug_land.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(117f, -22f),
				new Vector2(117f, -22f),
				new Vector2(117f, -20f),
				new Vector2(117f, -15f)
			};
			Player.slug_attack.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(40f, 8f),
				new Vector2(43f, 8f),
				new Vector2(45f, 8f)
			};
			Player.slug_charge_attack.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(98f, 4f),
				new Vector2(71f, 4f),
				new Vector2(42f, 4f)
			};
			Player.slug_punch_down.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(90f, 2f)
			};
			Player.human_walk.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(53f, 7f),
				new Vector2(55f, 6f),
				new Vector2(56f, 2f),
				new Vector2(57f, 3f),
				new Vector2(60f, 6f),
				new Vector2(63f, 10f),
				new Vector2(66f, 12f),
				new Vector2(67f, 12f),
				new Vector2(63f, 8f),
				new Vector2(58f, 6f)
			};
			Player.human_to_bell.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(59f, 15f)
			};
			Player.human_bell.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(58f, 10f),
				new Vector2(55f, 6f),
				new Vector2(55f, 5f),
				new Vector2(67f, 12f),
				new Vector2(61f, 5f),
				new Vector2(60f, 8f),
				new Vector2(59f, 8f),
				new Vector2(58f, 8f)
			};
			Player.human_idle2.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(55f, 7f),
				new Vector2(55f, 7f),
				new Vector2(55f, 7f),
				new Vector2(55f, 7f),
				new Vector2(55f, 7f),
				new Vector2(55f, 7f),
				new Vector2(55f, 7f),
				new Vector2(55f, 7f)
			};
			Player.human_rise.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(63f, 36f)
			};
			Player.human_top.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(57f, 39f)
			};
			Player.human_fall.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(50f, 42f),
				new Vector2(50f, 41f)
			};
			Player.human_air_attack.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(50f, 41f),
				new Vector2(50f, 41f),
				new Vector2(50f, 41f)
			};
			Player.human_charge_punch.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(74f, 61f),
				new Vector2(72f, 61f),
				new Vector2(67f, 61f),
				new Vector2(64f, 60f),
				new Vector2(58f, 62f),
				new Vector2(52f, 63f),
				new Vector2(50f, 64f),
				new Vector2(49f, 65f),
				new Vector2(49f, 65f),
				new Vector2(49f, 65f),
				new Vector2(49f, 65f),
				new Vector2(49f, 65f),
				new Vector2(49f, 65f),
				new Vector2(49f, 65f),
				new Vector2(49f, 65f),
				new Vector2(49f, 65f)
			};
			Player.human_punch.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(119f, 64f),
				new Vector2(103f, 65f)
			};
			Player.human_pet.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(111f, 8f),
				new Vector2(114f, 9f),
				new Vector2(133f, 18f),
				new Vector2(153f, 25f),
				new Vector2(156f, 29f),
				new Vector2(148f, 24f),
				new Vector2(144f, 23f),
				new Vector2(148f, 24f),
				new Vector2(152f, 26f),
				new Vector2(123f, 16f),
				new Vector2(117f, 12f),
				new Vector2(113f, 9f)
			};
			Player.human_saber.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(140f, 66f)
			};
			Player.human_after_saber.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(162f, 82f),
				new Vector2(162f, 82f)
			};
			Player.human_charge_saber.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(145f, 67f),
				new Vector2(154f, 71f),
				new Vector2(157f, 75f),
				new Vector2(160f, 77f),
				new Vector2(161f, 82f)
			};
			// The two halves repeat the same five offsets, so the mask bobs twice per walk cycle.
			Player.buff_walk.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(82f, -24f),
				new Vector2(82f, -24f),
				new Vector2(82f, -23f),
				new Vector2(82f, -18f),
				new Vector2(82f, -11f),
				new Vector2(82f, -24f),
				new Vector2(82f, -24f),
				new Vector2(82f, -23f),
				new Vector2(82f, -18f),
				new Vector2(82f, -11f)
			};
			Player.buff_idle.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(70f, -30f),
				new Vector2(70f, -30f),
				new Vector2(70f, -30f),
				new Vector2(70f, -30f),
				new Vector2(70f, -30f),
				new Vector2(70f, -30f),
				new Vector2(70f, -30f),
				new Vector2(70f, -30f)
			};
			Player.buff_charge.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(120f, 52f),
				new Vector2(151f, 75f),
				new Vector2(152f, 78f)
			};
			Player.buff_hold.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(153f, 80f),
				new Vector2(153f, 80f)
			};
			Player.buff_roll.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(141f, 80f),
				new Vector2(141f, 80f),
				new Vector2(141f, 80f)
			};
			Player.buff_raise.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(96f, 33f)
			};
			Player.buff_top.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(96f, 33f)
			};
			Player.buff_fall.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(96f, 33f)
			};
			Player.buff_kick.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(26f, 75f)
			};
			Player.buff_recover.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(124f, 76f)
			};
			Player.buff_hard_land.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(95f, 161f),
				new Vector2(95f, 155f)
			};
			Player.buff_punch.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(170f, -15f),
				new Vector2(185f, -10f)
			};
			Player.buff_punch_recover.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(120f, -30f)
			};
			Player.buff_punch_before.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(100f, -20f)
			};
			Player.buff_punch_smear.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(170f, -15f)
			};
			Player.buff_crouch.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(105f, 30f)
			};
			Player.buff_before_crouch.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(107f, 50f)
			};
			Player.buff_before_kick.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(46f, 105f)
			};
			Player.buff_shotgun.MaskRelativePosition = new List<Vector2>
			{
				new Vector2(98f, -26f),
				new Vector2(83f, -26f)
			};
			// These are the body box sizes per form. CheckCollisions centres the hurtbox on the
			// feet X and extends it HurtboxSize.Y upward from the feet. Upgrade and Downgrade test
			// the target size for free space before switching form.
			Player.slime_hurtboxSize = new Vector2(80f, 50f);
			Player.human_hurtboxSize = new Vector2(60f, 110f);
			Player.buff_hurtboxSize = new Vector2(90f, 115f);
		}

		/// <summary>
		/// Each frame runs in this order: frame counters, then the per-form state logic, then the
		/// invulnerability tick, then the juice checks, then sprite selection, then contact with
		/// room objects, then base.Update, then the hitbox. Juice lost during contact is therefore
		/// checked for death, upgrade or downgrade only on the next Update.
		/// </summary>
		public override void Update(GameTime gameTime, World world, Player player)
		{
			// The world is kept in a field because Upgrade, Downgrade, Death and the ReadFuture
			// helpers take no world parameter.
			this.world = world;
			// Comparing with the value stored last frame resets form_frames on the first update of
			// a new form. For example, slug to human gives 0, and then 1, 2, 3 on the following
			// updates.
			if (this.PreviousForm == this.CurrentForm)
			{
				this.form_frames++;
			}
			else
			{
				this.form_frames = 0;
			}
			this.PreviousForm = this.CurrentForm;
			if (this.PreviousState == this.CurrentState)
			{
				this.state_frames++;
			}
			else
			{
				this.state_frames = 0;
			}
			this.PreviousState = this.CurrentState;
			// Falling more than 20000 units below the room entrance puts the feet back one unit
			// above the entrance with zero velocity.
			if (this.FeetPosition.Y > this.ObjectRoom.Entrance.Y + 20000f)
			{
				this.FeetPosition = this.ObjectRoom.Entrance + new Vector2(0f, -1f);
				this.Velocity = new Vector2(0f, 0f);
			}
			// Hitbox, bounce factors, ground friction and transition are reset every frame. Only
			// the states below that set them again have an attack hitbox, bounce or transition
			// flag on this frame.
			this.HitboxSize = new Vector2(0f, 0f);
			this.HitboxOffset = new Vector2(0f, 0f);
			this.WallBounceFactor = 0f;
			this.GroundBounceFactor = 0f;
			this.GroundFactor = 0.95f;
			this.transition = false;
			switch (this.CurrentForm)
			{
				case Player.PlayerForm.unhabited:
					// While unhabited, the mask follows the feet horizontally, shifted by its
					// sprite offset.
					this.MaskPosition.X = this.FeetPosition.X - this.MaskSpriteOffset.X;
					// The mask moves only once it is within 500 units above the feet, counting its
					// offset, and MaskFall puts it exactly there.
					if (this.MaskPosition.Y + this.MaskSpriteOffset.Y >= this.FeetPosition.Y - 500f)
					{
						// The step is 1 - 0.05 * (FeetY - 500 - MaskY), so the drop speeds up as
						// the mask nears the feet. At MaskY = FeetY - 500 it moves 1 unit, and at
						// MaskY = FeetY - 300 it moves 1 + 10 = 11 units.
						this.MaskPosition.Y = this.MaskPosition.Y + (1f - 0.05f * (-this.MaskPosition.Y + this.FeetPosition.Y - 500f));
					}
					// The body becomes an idle slug once the mask, with its offset, is less than
					// 50 units above the feet.
					if (this.MaskPosition.Y + this.MaskSpriteOffset.Y > this.FeetPosition.Y - 50f)
					{
						this.CurrentForm = Player.PlayerForm.slug;
						this.CurrentState = Player.PlayerState.idle;
					}
					break;
				case Player.PlayerForm.dead:
					// A dead body is kept a million units up each frame; DrawBody also returns
					// early once death is set.
					this.FeetPosition = new Vector2(this.FeetPosition.X, -1000000f);
					break;
				case Player.PlayerForm.slug:
					switch (this.CurrentState)
					{
						case Player.PlayerState.run:
							// The order of checks sets priority: a held charge beats a double tap,
							// which beats movement.
							if (Input.holdboth)
							{
								this.CurrentState = Player.PlayerState.charge_jump;
							}
							else if (Input.double_tap)
							{
								this.SlimePunch();
							}
							else if (this.CurrentSprite.isOver)
							{
								if (Input.movement_direction == 0)
								{
									this.CurrentState = Player.PlayerState.idle;
								}
								else
								{
									this.CurrentSprite.ResetAnimation();
									this.ApplyForce(new Vector2(Input.movement_direction * 12, 0f));
									SoundEffectPlayer.Play(Player.slime_slide, 0.65f, PhysicalObject.r.Next(0, 4) * 0.1f);
									this.LoseJuice(0.5f, -this.Velocity, false, 0.5f, 0.5f, false);
									this.PlayerDirection = Input.direction;
								}
							}
							break;
						case Player.PlayerState.idle:
							if (Input.holdboth)
							{
								this.CurrentState = Player.PlayerState.charge_jump;
							}
							else if (Input.double_tap)
							{
								this.SlimePunch();
							}
							else if (Input.movement_direction != 0)
							{
								this.CurrentSprite.ResetAnimation();
								this.ApplyForce(new Vector2(Input.movement_direction * 12, 0f));
								SoundEffectPlayer.Play(Player.slime_slide, 0.65f, PhysicalObject.r.Next(0, 4) * 0.1f);
								this.PlayerDirection = Input.direction;
								this.CurrentState = Player.PlayerState.run;
							}
							else if (this.CurrentSprite.frame_event == 1)
							{
								this.LoseJuice(0.3f, new Vector2(0f, -5f), false, 0.5f, 0.5f, false);
							}
							else if (this.state_frames == 2000)
							{
								Mask.UnlockMask(7);
								this.ChangeMask(7, true);
							}
							break;
						case Player.PlayerState.charge_jump:
							// While charging, horizontal speed decays by 10 percent per update, so
							// a sliding slug comes almost to rest.
							this.Velocity.X = this.Velocity.X * 0.9f;
							if (Input.holdboth)
							{
								this.jumpcharge++;
							}
							else
							{
								this.Velocity.Y = 0f;
								// Vertical speed is zeroed and then set from the charge on a log
								// curve. For example, jumpcharge 30 gives 4.9 * ln(121), about
								// 23.5 upward, and the juice cost is 30 * 0.03 = 0.9.
								this.ApplyForce(new Vector2(0f, 4.9f * (float)Math.Log(4 * this.jumpcharge + 1) * -1f));
								this.LoseJuice(this.jumpcharge * 0.03f, new Vector2(0f, 1f), false, 0.5f, 0.5f, false);
								this.jumpcharge = 0;
								this.CurrentState = Player.PlayerState.jump;
								SoundEffectPlayer.Play(Player.slime_small_sound, 1f, 0f);
							}
							break;
						case Player.PlayerState.jump:
							if (this.IsOnGround(world))
							{
								this.PlayerDirection = Input.direction;
								this.CurrentState = Player.PlayerState.land;
								SoundEffectPlayer.Play(Player.slime_land, 0.85f, 0f);
							}
							else if (Input.double_tap)
							{
								this.SlimePunch();
							}
							else if (this.Velocity.X * Input.instant_control_direction < 0f && this.Velocity.X * this.Velocity.X < 50f)
							{
								this.ApplyForce(new Vector2(Input.instant_control_direction * 1.8f, 0f));
							}
							else if (this.Velocity.X * this.Velocity.X < 22f)
							{
								this.ApplyForce(new Vector2(Input.instant_control_direction * 1.8f, 0f));
							}
							break;
						case Player.PlayerState.land:
							// A double tap waiting cuts the landing animation short so the next
							// update can react from idle.
							if (this.CurrentSprite.isOver || Input.double_tap_waiting)
							{
								this.CurrentState = Player.PlayerState.idle;
							}
							break;
						case Player.PlayerState.attack:
							// The slug attacks with its whole body, since its hitbox equals its
							// hurtbox.
							this.HitboxSize = this.HurtboxSize;
							if (this.IsOnGround(world))
							{
								this.punch_ground_counter++;
							}
							if (this.IsOnGround(world))
							{
								// A grounded attack ends after more than 15 grounded updates or
								// once speed drops under 1. The counter is reset so the next punch
								// starts from 0.
								if (this.punch_ground_counter > 15 || this.Velocity.X * this.Velocity.X < 1f)
								{
									this.CurrentState = Player.PlayerState.idle;
									this.punch_ground_counter = 0;
									SoundEffectPlayer.Play(Player.slime_land, 0.7f, 1f);
								}
							}
							else if (this.CurrentSprite == Player.slug_attack)
							{
								// In the air, a slug rising with almost no horizontal speed is
								// launched at 14 in its facing direction. If it is stopped against
								// a wall, it is pushed down 10 instead.
								if (this.Velocity.Y < 0f && this.Velocity.X * this.Velocity.X < 1f)
								{
									this.Velocity.X = 14 * this.PlayerDirection;
								}
								else if (this.wallcollision && this.Velocity.X == 0f)
								{
									this.ApplyForce(new Vector2(0f, 10f));
								}
							}
							break;
						case Player.PlayerState.human_to_slime:
							// The transition flag keeps invulnerability running. Setting
							// invulnerability_frames to 40 at the end leaves about 41 more
							// invulnerable updates before Invulnerability clears it past 80.
							this.transition = true;
							if (this.CurrentSprite.isOver)
							{
								this.CurrentState = Player.PlayerState.idle;
								this.invulnerability_frames = 40;
							}
							break;
					}
					break;
				case Player.PlayerForm.human:
					// A double tap in the air starts AirKick unless one is already running.
					// Otherwise, the special double-tap wait is allowed only while not
					// transitioning, with neither direction held and not attacking.
					if (!this.IsOnGround(world) && Input.double_tap && this.CurrentState != Player.PlayerState.air_attack)
					{
						this.AirKick();
					}
					else if (!this.transition && !Input.left && !Input.right && !this.transition && this.CurrentState != Player.PlayerState.attack && this.CurrentState != Player.PlayerState.air_attack)
					{
						Input.special_double_tap_waiting_allowed = true;
					}
					else
					{
						Input.special_double_tap_waiting_allowed = false;
					}
					// The double-tap wait is capped at 180, which is the value the idle state
					// treats as a full charge.
					if (Input.double_tap_waiting_frames > 180)
					{
						Input.double_tap_waiting_frames = 180;
					}
					switch (this.CurrentState)
					{
						case Player.PlayerState.slime_to_human:
							this.transition = true;
							// Transitions clear the double-tap wait so a charge does not carry
							// across a form change.
							Input.double_tap_waiting_frames = 0;
							if (this.CurrentSprite.isOver)
							{
								this.CurrentState = Player.PlayerState.idle;
								this.human_idle_count = 0;
								this.invulnerability_frames = 40;
							}
							break;
						case Player.PlayerState.buff_to_human:
							this.transition = true;
							// This is set again on every update of the change to human, so
							// invulnerability cannot lapse until the animation ends.
							this.invulnerability_frames = 40;
							Input.double_tap_waiting_frames = 0;
							// In the air during the change, the body gets a push of 1 against
							// opposing motion, or a push of 1 in the held direction while speed is
							// under about 4.69.
							if (!this.IsOnGround(world))
							{
								if ((Input.right || Input.left) && this.Velocity.X * Input.instant_direction < 0f)
								{
									this.ApplyForce(new Vector2(Input.instant_direction * 1f, 0f));
								}
								else if (this.Velocity.X * this.Velocity.X < 22f)
								{
									this.ApplyForce(new Vector2(Input.movement_direction * 1f, 0f));
								}
							}
							// Frame event 2 of the change to human plays the clap sound.
							if (this.CurrentSprite.frame_event == 2)
							{
								SoundEffectPlayer.Play(Player.clap, 1f, 0f);
							}
							if (this.CurrentSprite.isOver)
							{
								this.CurrentState = Player.PlayerState.idle;
								this.human_idle_count = 0;
							}
							break;
						case Player.PlayerState.run:
							// Running costs 0.3 juice at state_frames 2, 62, 122 and so on, one
							// drip per 60 updates.
							if (this.state_frames % 60 == 2)
							{
								this.LoseJuice(0.3f, new Vector2(-this.PlayerDirection * 3, -5f), false, 0.5f, 0.5f, false);
							}
							if (Input.movement_direction == 0)
							{
								this.CurrentState = Player.PlayerState.idle;
								this.human_idle_count++;
							}
							else
							{
								// Each update adds 1 toward the held direction until speed passes
								// 5 that way. Reversing direction gets the same push, so turning
								// takes several updates.
								if (Input.movement_direction == 1 && this.Velocity.X < Input.movement_direction * 5)
								{
									this.ApplyForce(new Vector2(Input.movement_direction, 0f));
									this.PlayerDirection = Input.direction;
								}
								if (Input.movement_direction == -1 && this.Velocity.X > Input.movement_direction * 5)
								{
									this.ApplyForce(new Vector2(Input.movement_direction, 0f));
									this.PlayerDirection = Input.direction;
								}
							}
							break;
						case Player.PlayerState.idle:
							if (this.CurrentSprite.frame_event == 3)
							{
								this.LoseJuice(0.2f, new Vector2(0f, -5f), false, 0.5f, 0.5f, false);
							}
							// While a charge is waiting, the body faces the instant direction; on
							// the ground, the per-direction double-tap waits are cleared.
							if (Input.double_tap_waiting_frames > 0)
							{
								this.PlayerDirection = Input.instant_direction;
								if (this.IsOnGround(world))
								{
									Input.right_double_tap_waiting = false;
									Input.left_double_tap_waiting = false;
								}
							}
							// A charged attack fires when either special double-tap counter is
							// between 1 and 179, or when the shared wait has reached the 180 cap.
							if ((Input.special_double_tap_left > 0 && Input.special_double_tap_left < 180) || (Input.special_double_tap_right > 0 && Input.special_double_tap_right < 180) || Input.double_tap_waiting_frames == 180)
							{
								// The charge is the largest of the three counters. It is turned
								// into a strength of 15 * floor(ln(c*c/2 + 5)), so 60 charge
								// frames give ln(1805), about 7.5, then 7 and 105. That becomes a
								// horizontal force of 31.5 and a juice cost of 105 * 0.025, about
								// 2.6.
								int charge_frames = Math.Max(Math.Max(Input.special_double_tap_left, Input.special_double_tap_right), Input.double_tap_waiting_frames);
								Input.double_tap_waiting_frames = 0;
								Input.ignore_left_fordoubletap = true;
								Input.ignore_right_fordoubletap = true;
								this.CurrentState = Player.PlayerState.attack;
								this.PlayerDirection = Input.instant_direction;
								this.Velocity.Y = 0f;
								this.Velocity.X = 0f;
								if (this.has_saber)
								{
									// With the saber the multiplier is 55, so 60 frames give 385
									// and a force of 115.5. Resetting charge_frames to 1 then
									// makes the juice cost only 0.025.
									charge_frames = 55 * (int)Math.Log((double)charge_frames * charge_frames * 0.5 + 5.0);
									this.ApplyForce(new Vector2(0.3f * this.PlayerDirection * charge_frames, -1f));
									// The trail anchor starts at the feet so the dash below lays
									// debris from here.
									this.LastTrailGenerated = this.FeetPosition;
									this.ObjectRoom.Particles.Add(new Debris(this.FeetPosition, this.ObjectRoom, this.CurrentSprite, 20));
									charge_frames = 1;
									SoundEffectPlayer.Play(Player.saber, 1f, 0f);
								}
								else
								{
									charge_frames = 15 * (int)Math.Log((double)charge_frames * charge_frames * 0.5 + 5.0);
									this.ApplyForce(new Vector2(0.3f * this.PlayerDirection * charge_frames, -1f));
									SoundEffectPlayer.Play(Player.woosh, 1f, 0f);
								}
								this.LoseJuice(charge_frames * 0.025f, new Vector2(Input.instant_direction * 10, 0f), false, 0.5f, 0.5f, false);
							}
							else if (Input.holdboth)
							{
								this.CurrentState = Player.PlayerState.charge_jump;
							}
							else if (Input.movement_direction != 0)
							{
								this.CurrentState = Player.PlayerState.run;
							}
							else if (this.PreviousSprite == Player.human_bell && this.PreviousSprite.frame_event == 3)
							{
								SoundEffectPlayer.Play(Player.bell, 0.7f, 0f);
							}
							else if (this.state_frames == 2000 && this.PreviousSprite != Player.human_bell)
							{
								Mask.UnlockMask(7);
								this.ChangeMask(7, true);
							}
							break;
						case Player.PlayerState.charge_jump:
							// Releasing the charge waits for wait_before_jump to pass 2, so the
							// jump fires on the third update after release.
							Input.double_tap_waiting_frames = 0;
							this.Velocity.X = this.Velocity.X * 0.9f;
							if (Input.holdboth)
							{
								this.jumpcharge++;
							}
							else
							{
								this.wait_before_jump++;
								if (this.wait_before_jump > 2)
								{
									SoundEffectPlayer.Play(Player.jumplight, 0.5f, Math.Min(this.jumpcharge / 100f, 1f));
									SoundEffectPlayer.Play(Player.woosh, 1f, 0f);
									this.wait_before_jump = 0;
									int jump_direction;
									// With no direction held the jump keeps the current facing;
									// otherwise it follows Input.direction.
									if (!Input.right && !Input.left)
									{
										jump_direction = this.PlayerDirection;
									}
									else
									{
										jump_direction = Input.direction;
									}
									this.Velocity.Y = 0f;
									// For example, jumpcharge 30 gives 5.5 * ln(91), about 24.8
									// upward, plus 8 sideways, and costs 30 * 0.06 = 1.8 juice.
									this.ApplyForce(new Vector2(0f, 5.5f * (float)Math.Log(3 * this.jumpcharge + 1) * -1f));
									this.ApplyForce(new Vector2(jump_direction * 8, 0f));
									this.PlayerDirection = jump_direction;
									this.LoseJuice(this.jumpcharge * 0.06f, new Vector2(0f, 1f), false, 0.5f, 0.5f, false);
									this.jumpcharge = 0;
									this.CurrentState = Player.PlayerState.jump;
								}
							}
							break;
						case Player.PlayerState.jump:
							// Frame event 1 while still rising faster than 5 sprays a small 0.03
							// of juice backward along the motion.
							if (this.CurrentSprite.frame_event == 1 && this.Velocity.Y < -5f)
							{
								this.LoseJuice(0.03f, -this.Velocity, false, 0.5f, 0.5f, false);
							}
							if (this.IsOnGround(world))
							{
								this.PlayerDirection = Input.direction;
								this.CurrentState = Player.PlayerState.idle;
								this.human_idle_count++;
							}
							else if (this.Velocity.X * this.Velocity.X < 32f)
							{
								this.ApplyForce(new Vector2(Input.movement_direction * 2, 0f));
							}
							else if (Math.Sign(Input.instant_control_direction * this.Velocity.X) < 0 && this.Velocity.X * this.Velocity.X < 40f)
							{
								this.ApplyForce(new Vector2(Input.instant_control_direction * 2, 0f));
							}
							break;
						case Player.PlayerState.air_attack:
							// At frame event 2 the kick dives with 10 sideways and 13 downward,
							// facing the input.
							if (this.CurrentSprite.frame_event == 2)
							{
								this.ApplyForce(new Vector2(Input.direction * 10, 13f));
								this.PlayerDirection = Input.direction;
								SoundEffectPlayer.Play(Player.woosh, 1f, 0f);
							}
							// The kick has a hitbox only while it is not rising.
							if (this.Velocity.Y >= 0f)
							{
								this.HitboxSize = Player.human_hurtboxSize;
							}
							// The end checks read PreviousSprite, which during state logic is the
							// sprite chosen two updates earlier, so the kick ends only after its
							// finished animation has been seen. It then goes to jump if airborne
							// or idle if grounded.
							if (this.PreviousSprite == Player.human_air_attack)
							{
								if (this.PreviousSprite.isOver && this.Velocity.Y < 1f && !this.IsOnGround(world))
								{
									this.CurrentState = Player.PlayerState.jump;
								}
								if (this.PreviousSprite.isOver && this.Velocity.Y < 1f && this.IsOnGround(world))
								{
									this.CurrentState = Player.PlayerState.idle;
									this.human_idle_count++;
								}
							}
							// A kick stalled at zero horizontal speed gets 3 in its facing
							// direction.
							if (this.Velocity.X == 0f)
							{
								this.ApplyForce(new Vector2(this.PlayerDirection * 3, 0f));
							}
							break;
						case Player.PlayerState.attack:
							if (this.has_saber)
							{
								if (this.CurrentSprite == Player.human_charge_saber || this.CurrentSprite == Player.human_saber)
								{
									// The saber hitbox is 135 by 150, placed from offset (-25,
									// -200). Facing right it spans feet X - 25 to X + 110;
									// UpdateHitbox mirrors it to X - 110 to X + 25 when facing
									// left.
									this.HitboxSize = new Vector2(135f, 150f);
									this.HitboxOffset = new Vector2(-25f, -200f);
								}
								if (this.CurrentSprite == Player.human_saber)
								{
									// Speed decays by 18 percent per update, so 100 becomes 82 and
									// then about 67. While it stays above 5, debris is dropped
									// every 75 units behind the body.
									this.Velocity.X = this.Velocity.X * 0.82f;
									if (this.Velocity.X * Math.Sign(this.Velocity.X) > 5f)
									{
										float x;
										// The trail runs from LastTrailGenerated toward the feet
										// in the facing direction. For example, from 100 with the
										// feet at 260 moving right, it drops at 100, 175 and 250,
										// and the anchor becomes 250 because 250 + 75 reaches 260.
										for (x = this.LastTrailGenerated.X; this.PlayerDirection * x < this.PlayerDirection * this.FeetPosition.X; x += this.PlayerDirection * 75)
										{
											this.ObjectRoom.Particles.Add(new Debris(new Vector2(x, this.FeetPosition.Y), this.ObjectRoom, this.CurrentSprite, 20));
											if (x + 75f >= this.FeetPosition.X)
											{
												this.LastTrailGenerated = new Vector2(x, this.FeetPosition.Y);
											}
										}
									}
								}
							}
							else
							{
								this.HitboxSize = new Vector2(70f, 40f);
								this.HitboxOffset = new Vector2(0f, -100f);
							}
							// While moving faster than about 2.83, juice drips on form_frames 1,
							// 9, 17 and so on. The attack can end only on updates without a drip,
							// once the punch or after-saber animation is over and forward speed is
							// under 10.
							if (this.Velocity.X * this.Velocity.X > 8f && this.form_frames % 8 == 1)
							{
								this.LoseJuice(0.1f, -this.Velocity, false, 0.5f, 0.5f, false);
							}
							else if ((this.CurrentSprite == Player.human_punch || this.CurrentSprite == Player.human_after_saber) && this.CurrentSprite.isOver && this.Velocity.X * this.PlayerDirection < 10f)
							{
								this.CurrentState = Player.PlayerState.idle;
								this.human_idle_count++;
							}
							break;
						case Player.PlayerState.pet:
							Input.double_tap_waiting_frames = 0;
							// Finishing a pet returns to idle. The first pet with no kills in the
							// world unlocks mask 14, and the third pet unlocks mask 4.
							if (this.CurrentSprite == Player.human_pet && this.CurrentSprite.isOver)
							{
								this.CurrentState = Player.PlayerState.idle;
								this.human_idle_count++;
								this.dog_pet_count++;
								if (this.dog_pet_count == 1 && world.KillCount == 0)
								{
									Mask.UnlockMask(14);
									this.ChangeMask(14, true);
								}
								else if (this.dog_pet_count == 3)
								{
									Mask.UnlockMask(4);
									this.ChangeMask(4, true);
								}
							}
							break;
					}
					break;
				case Player.PlayerForm.buff:
					// After 300 updates in buff form, every fifth update drains 0.1 * sqrt(12 *
					// fullness + 1). That is 0.1 at fullness 0 and about 0.36 at fullness 1.
					if (this.form_frames % 5 == 0 && this.form_frames > 300)
					{
						this.LoseJuice(0.1f * (float)Math.Sqrt(JuiceBar.fullness * 12f + 1f), new Vector2(0f, 1f), false, 0.5f, 0.5f, false);
					}
					switch (this.CurrentState)
					{
						case Player.PlayerState.human_to_buff:
							this.transition = true;
							if (this.CurrentSprite.isOver)
							{
								this.CurrentState = Player.PlayerState.idle;
								this.invulnerability_frames = 40;
							}
							break;
						case Player.PlayerState.idle:
							if (this.IsOnGround(world))
							{
								// Standing buff bodies lose 20 percent of horizontal speed per
								// grounded update.
								this.Velocity.X = this.Velocity.X * 0.8f;
							}
							if (Input.double_tap)
							{
								this.CurrentState = Player.PlayerState.attack;
								this.PlayerDirection = Input.instant_direction;
								if (this.has_shotgun)
								{
									// The shotgun recoils 12 backward and 5 up. It fires three
									// bullets from 30 ahead of and 30 above the hurtbox centre,
									// all at 50 forward, spread 4 up, level and 4 down.
									this.ApplyForce(new Vector2(-Input.instant_direction * 12, -5f));
									SoundEffectPlayer.Play(Player.shotgun, 1f, 0f);
									this.ObjectRoom.Stuff.Add(new ShotgunBullet(this.Hurtbox.Center.ToVector2() + new Vector2(this.PlayerDirection * 30, -30f), new Vector2(this.PlayerDirection * 50, -4f), this.ObjectRoom));
									this.ObjectRoom.Stuff.Add(new ShotgunBullet(this.Hurtbox.Center.ToVector2() + new Vector2(this.PlayerDirection * 30, -30f), new Vector2(this.PlayerDirection * 50, 0f), this.ObjectRoom));
									this.ObjectRoom.Stuff.Add(new ShotgunBullet(this.Hurtbox.Center.ToVector2() + new Vector2(this.PlayerDirection * 30, -30f), new Vector2(this.PlayerDirection * 50, 4f), this.ObjectRoom));
								}
								else
								{
									// Without the shotgun, backward motion is cancelled and a
									// small backward wind-up of 3 starts; punch_frames counts from
									// 0 toward the forward thrust.
									if (this.Velocity.X * this.PlayerDirection < 0f)
									{
										this.Velocity = new Vector2(0f, 0f);
									}
									this.ApplyForce(new Vector2(-Input.instant_direction * 3, 0f));
									this.punch_frames = 0;
								}
							}
							else if (Input.movement_direction != 0)
							{
								this.CurrentState = Player.PlayerState.run;
							}
							else if (Input.holdboth)
							{
								this.CurrentState = Player.PlayerState.charge_jump;
							}
							else if (this.state_frames == 2000 && this.PreviousSprite != Player.human_bell)
							{
								Mask.UnlockMask(7);
								this.ChangeMask(7, true);
							}
							break;
						case Player.PlayerState.charge_jump:
							if (Input.holdboth)
							{
								this.jumpcharge++;
							}
							else
							{
								this.wait_before_jump++;
								// The heavy jump fires on the fourth update after release, once
								// wait_before_jump passes 3.
								if (this.wait_before_jump > 3)
								{
									this.Velocity.Y = 0f;
									SoundEffectPlayer.Play(Player.jumpheavy, (float)PhysicalObject.r.NextDouble(), 0f);
									SoundEffectPlayer.Play(Player.woosh, 1f, 0f);
									this.wait_before_jump = 0;
									if (!Input.right && !Input.left)
									{
										// With no direction held it jumps straight up; jumpcharge
										// 30 gives 5.5 * ln(100), about 25.3.
										this.ApplyForce(new Vector2(0f, 5.5f * (float)Math.Log(3.3f * this.jumpcharge + 1f) * -1f));
										this.CurrentState = Player.PlayerState.jump;
									}
									else
									{
										this.PlayerDirection = Input.instant_direction;
										// With a direction held it rolls instead. For example,
										// jumpcharge 30 gives 3 * ln(46) + 3, about 14.5 sideways,
										// and -10 - 2 * ln(52), about -17.9 vertically, at an
										// extra 1 juice.
										this.ApplyForce(new Vector2((3f * (float)Math.Log(1.5f * this.jumpcharge + 1f) + 3f) * this.PlayerDirection, -10f - 2f * (float)Math.Log(1.7f * this.jumpcharge + 1f)));
										this.CurrentState = Player.PlayerState.roll;
										this.LoseJuice(1f, new Vector2(-this.PlayerDirection, -3f), false, 0.5f, 0.5f, false);
									}
									// Both jump kinds then pay 0.05 juice per charge update, so 30
									// updates cost 1.5.
									this.LoseJuice(this.jumpcharge * 0.05f, new Vector2(0f, 1f), false, 0.5f, 0.5f, false);
									this.jumpcharge = 0;
								}
							}
							break;
						case Player.PlayerState.jump:
							// Air control pushes 2 against opposing motion, or 2 in the held
							// direction while speed is under about 4.69.
							if ((Input.right || Input.left) && this.Velocity.X * Input.instant_direction < 0f)
							{
								this.ApplyForce(new Vector2(Input.instant_direction * 2f, 0f));
							}
							else if (this.Velocity.X * this.Velocity.X < 22f)
							{
								this.ApplyForce(new Vector2(Input.movement_direction * 2f, 0f));
							}
							if (this.IsOnGround(world))
							{
								// The heavy landing happens only when the last chosen sprite was
								// fall or top, meaning vertical speed was above -3. It shakes the
								// camera, vibrates, and sprays 0.35 juice each way from the left
								// and right edges of the hurtbox.
								if (this.CurrentSprite == Player.buff_fall || this.CurrentSprite == Player.buff_top)
								{
									VibrationManager.Vibrate(70);
									this.CurrentState = Player.PlayerState.land;
									SoundEffectPlayer.Play(Player.fallheavy, 1f, 0f);
									Camera.Shake(new Vector2(0f, 250f));
									this.LoseJuice(0.35f, new Vector2(-30f, 0f), false, 0f, 1f, false);
									this.LoseJuice(0.35f, new Vector2(30f, 0f), false, 1f, 1f, false);
								}
								else
								{
									this.CurrentState = Player.PlayerState.idle;
								}
							}
							break;
						case Player.PlayerState.roll:
							// Each bounce costs speed squared over 450 juice. For example, a speed
							// of 15 costs 225 / 450 = 0.5, vibrates for (int)(2 * 15) = 30, and
							// passes min(2.25, 1) = 1 to the sound.
							if (this.wallcollision || this.groundcollision)
							{
								SoundEffectPlayer.Play(Player.bounce, 1f, Math.Min(this.Velocity.LengthSquared() / 100f, 1f));
								VibrationManager.Vibrate((int)(2.0 * Math.Sqrt(this.Velocity.LengthSquared())));
								this.LoseJuice(this.Velocity.LengthSquared() / 450f, this.Velocity / 5f, false, 0.5f, 0.5f, false);
							}
							// Bounce factors of 0.8 make CheckCollisions reverse and shrink the
							// velocity on contact, so 10 becomes -8. Update resets them to 0 each
							// frame, so they hold only while rolling.
							this.WallBounceFactor = 0.8f;
							this.GroundBounceFactor = 0.8f;
							this.HitboxSize = this.HurtboxSize;
							// A roll stopped dead restarts at 5 toward the input if the hurtbox is
							// free 5 units that way.
							if (this.Velocity.X == 0f && !world.CheckCollision(this.Hurtbox, new Vector2(5 * Input.instant_direction, -this.Gravity)))
							{
								this.Velocity.X = 5 * Input.instant_direction;
							}
							// The roll ends on the ground once the input no longer matches the
							// direction of travel, or no direction is held. Bounce is zeroed at
							// once so the recover state lands flat.
							if (this.IsOnGround(world) && (Input.instant_direction != Math.Sign(this.Velocity.X) || (!Input.left && !Input.right)))
							{
								this.CurrentState = Player.PlayerState.recover;
								this.GroundBounceFactor = 0f;
								this.WallBounceFactor = 0f;
							}
							break;
						case Player.PlayerState.run:
							// Frame events 3 and 8 of the walk shake the camera once per footfall.
							if (this.CurrentSprite.frame_event == 3 || this.CurrentSprite.frame_event == 8)
							{
								Camera.Shake(new Vector2(0f, 40f));
							}
							if (Input.movement_direction == 0)
							{
								this.CurrentState = Player.PlayerState.idle;
								this.Velocity.X = this.Velocity.X * 0.5f;
								break;
							}
							// Buff running sets speed straight to 8 rather than accelerating,
							// unless the body is already past 10 in that direction.
							if (Input.movement_direction == 1 && this.Velocity.X < Input.movement_direction * 10)
							{
								this.Velocity.X = 8f;
								this.PlayerDirection = Input.direction;
							}
							else if (Input.movement_direction == -1 && this.Velocity.X > Input.movement_direction * 10)
							{
								this.Velocity.X = -8f;
								this.PlayerDirection = Input.direction;
							}
							if (this.CurrentSprite.frame_event == 5)
							{
								this.LoseJuice(0.3f, new Vector2(-this.PlayerDirection * 3, -5f), false, 0.5f, 0.5f, false);
							}
							break;
						case Player.PlayerState.land:
							// The hard landing slows by 20 percent per update. Its 270 by 20
							// hitbox sits centred on the feet, because no offset is set.
							this.Velocity.X = this.Velocity.X * 0.8f;
							this.HitboxSize = new Vector2(270f, 20f);
							if (this.CurrentSprite.isOver)
							{
								this.CurrentState = Player.PlayerState.idle;
							}
							break;
						case Player.PlayerState.air_attack:
						case Player.PlayerState.crouch:
							this.HitboxSize = this.HurtboxSize;
							// Crouch and kick hit with the whole body. They recover once grounded
							// with more than 150 of sprite time elapsed.
							if (this.IsOnGround(world) && this.CurrentSprite.time > 150f)
							{
								this.CurrentState = Player.PlayerState.recover;
							}
							break;
						case Player.PlayerState.recover:
							if (this.IsOnGround(world) && this.CurrentSprite.time > 150f)
							{
								this.CurrentState = Player.PlayerState.idle;
							}
							break;
						case Player.PlayerState.attack:
							// With the shotgun, the attack ends once forward speed is under 3 and
							// more than 15 updates have passed. Ground friction is lowered to 0.9
							// until then and restored to 0.95 at the end.
							if (this.has_shotgun)
							{
								this.GroundFactor = 0.9f;
								this.punch_frames++;
								if (this.Velocity.X * this.PlayerDirection < 3f && this.punch_frames > 15)
								{
									this.CurrentState = Player.PlayerState.idle;
									this.punch_frames = 0;
									this.GroundFactor = 0.95f;
								}
							}
							else
							{
								this.GroundFactor = 0.9f;
								this.punch_frames++;
								// The punch runs on punch_frames: wind-up on frames 0 to 4, a
								// forward thrust of 15 on frame 5, and a 90 by 53 hitbox from
								// frame 5 until the recover sprite. It ends 65 units of sprite
								// time into recover.
								if (this.punch_frames == 5)
								{
									this.ApplyForce(new Vector2(this.PlayerDirection * 15f, 0f));
									SoundEffectPlayer.Play(Player.woosh, 1f, 0f);
								}
								if (this.CurrentSprite != Player.buff_punch_recover && this.punch_frames >= 5)
								{
									this.HitboxOffset = new Vector2(0f, -130f);
									this.HitboxSize = new Vector2(90f, 53f);
								}
								else if (Player.buff_punch_recover.time > 65f && this.CurrentSprite == Player.buff_punch_recover)
								{
									this.CurrentState = Player.PlayerState.idle;
									this.punch_frames = 0;
									this.GroundFactor = 0.95f;
								}
							}
							break;
					}
					break;
			}
			// Invulnerability ticks after the state logic so any transition flag set this frame
			// keeps it from expiring.
			if (this.invulnerability)
			{
				this.Invulnerability();
			}
			// The tutorial world skips death, form changes and the juice cap.
			if (!world.is_tutorial)
			{
				if (this.juice <= 0f)
				{
					this.Death();
				}
				// Both checks run in the same update, so a full bar upgrades and an empty one
				// downgrades before sprite selection.
				if (JuiceBar.IsFull)
				{
					this.Upgrade();
				}
				if (JuiceBar.IsEmpty)
				{
					this.Downgrade();
				}
				if (this.juice > JuiceBar.BuffRange.Y)
				{
					this.juice = JuiceBar.BuffRange.Y;
				}
			}
			// PreviousSprite takes the sprite chosen last update. During the next Update's state
			// logic it therefore holds the sprite chosen two updates earlier, while CurrentSprite
			// holds last update's choice.
			this.PreviousSprite = this.CurrentSprite;
			switch (this.CurrentForm)
			{
				case Player.PlayerForm.slug:
					if (this.CurrentState == Player.PlayerState.run)
					{
						this.CurrentSprite = Player.slug_walk;
					}
					else if (this.CurrentState == Player.PlayerState.idle)
					{
						this.CurrentSprite = Player.slug_idle;
					}
					else if (this.CurrentState == Player.PlayerState.charge_jump)
					{
						// Charge time is measured by counting each update as 1000/60 ms and
						// compared with the charge animation's totalFrames times
						// timeBetweenFrames. For example, if that product is 200, jumpcharge 12
						// already counts as 200 ms and the hold loop replaces the charge
						// animation.
						if (this.jumpcharge * 1000 / 60f < Player.slug_charge.totalFrames * Player.slug_charge.timeBetweenFrames)
						{
							this.CurrentSprite = Player.slug_charge;
						}
						else
						{
							this.CurrentSprite = Player.slug_hold;
						}
					}
					else if (this.CurrentState == Player.PlayerState.jump)
					{
						// The airborne sprite splits on vertical speed: under -3 is rising, over 3
						// is falling, and anything between is the top.
						if (this.Velocity.Y < -3f)
						{
							this.CurrentSprite = Player.slug_rise;
						}
						else if (this.Velocity.Y > 3f)
						{
							this.CurrentSprite = Player.slug_fall;
						}
						else
						{
							this.CurrentSprite = Player.slug_top;
						}
					}
					else if (this.CurrentState == Player.PlayerState.land)
					{
						this.CurrentSprite = Player.slug_land;
					}
					else if (this.CurrentState == Player.PlayerState.attack)
					{
						// A slug attack with no horizontal speed shows the downward punch.
						if (this.Velocity.X != 0f)
						{
							this.CurrentSprite = Player.slug_attack;
						}
						else
						{
							this.CurrentSprite = Player.slug_punch_down;
						}
					}
					else if (this.CurrentState == Player.PlayerState.human_to_slime)
					{
						this.CurrentSprite = Player.human_to_slime;
					}
					break;
				case Player.PlayerForm.human:
					if (this.CurrentState == Player.PlayerState.slime_to_human)
					{
						this.CurrentSprite = Player.slime_to_human;
					}
					else if (this.CurrentState == Player.PlayerState.buff_to_human)
					{
						this.CurrentSprite = Player.buff_to_human;
					}
					else if (this.CurrentState == Player.PlayerState.idle)
					{
						// While the double-tap wait is between 1 and 179, the idle body shows the
						// charge pose, saber or fist, instead of its idle loop.
						if (Input.double_tap_waiting_frames > 0 && Input.double_tap_waiting_frames < 180)
						{
							if (this.has_saber)
							{
								this.CurrentSprite = Player.human_charge_saber;
							}
							else
							{
								this.CurrentSprite = Player.human_charge_punch;
							}
						}
						else if (this.human_idle_count % 3 == 2)
						{
							if (this.CurrentSprite == Player.human_to_bell && this.CurrentSprite.isOver)
							{
								this.CurrentSprite = Player.human_bell;
							}
							else if (this.CurrentSprite != Player.human_bell)
							{
								this.CurrentSprite = Player.human_to_bell;
							}
						}
						else
						{
							this.CurrentSprite = Player.human_idle2;
						}
					}
					else if (this.CurrentState == Player.PlayerState.run)
					{
						this.CurrentSprite = Player.human_walk;
					}
					else if (this.CurrentState == Player.PlayerState.charge_jump)
					{
						if (this.jumpcharge * 1000 / 60f < Player.human_charge.totalFrames * Player.human_charge.timeBetweenFrames)
						{
							this.CurrentSprite = Player.human_charge;
						}
						else
						{
							this.CurrentSprite = Player.human_hold;
						}
					}
					else if (this.CurrentState == Player.PlayerState.jump)
					{
						if (this.Velocity.Y < -3f)
						{
							this.CurrentSprite = Player.human_rise;
						}
						else if (this.Velocity.Y > 3f)
						{
							this.CurrentSprite = Player.human_fall;
						}
						else
						{
							this.CurrentSprite = Player.human_top;
						}
					}
					else if (this.CurrentState == Player.PlayerState.air_attack)
					{
						this.CurrentSprite = Player.human_air_attack;
					}
					else if (this.CurrentState == Player.PlayerState.attack)
					{
						if (this.has_saber)
						{
							// The saber dash pose holds while speed exceeds 4 or until its
							// animation finishes. After that, the after-saber pose takes over.
							if (Math.Sign(this.Velocity.X) * this.Velocity.X > 4f || (this.CurrentSprite == Player.human_saber && !this.CurrentSprite.isOver))
							{
								this.CurrentSprite = Player.human_saber;
							}
							else
							{
								this.CurrentSprite = Player.human_after_saber;
							}
						}
						else
						{
							this.CurrentSprite = Player.human_punch;
						}
					}
					else if (this.CurrentState == Player.PlayerState.pet)
					{
						this.CurrentSprite = Player.human_pet;
					}
					break;
				case Player.PlayerForm.buff:
					if (this.CurrentState == Player.PlayerState.human_to_buff)
					{
						this.CurrentSprite = Player.human_to_buff;
					}
					else if (this.CurrentState == Player.PlayerState.run)
					{
						this.CurrentSprite = Player.buff_walk;
					}
					else if (this.CurrentState == Player.PlayerState.idle)
					{
						this.CurrentSprite = Player.buff_idle;
					}
					else if (this.CurrentState == Player.PlayerState.charge_jump)
					{
						if (this.jumpcharge * 1000 / 60f < Player.buff_charge.totalFrames * Player.buff_charge.timeBetweenFrames)
						{
							this.CurrentSprite = Player.buff_charge;
						}
						else
						{
							this.CurrentSprite = Player.buff_hold;
						}
					}
					else if (this.CurrentState == Player.PlayerState.jump)
					{
						// A buff body rising with sideways motion turns to face that motion.
						if (this.Velocity.Y < 0f && this.Velocity.X != 0f)
						{
							this.PlayerDirection = Math.Sign(this.Velocity.X);
						}
						if (this.Velocity.Y < -3f)
						{
							this.CurrentSprite = Player.buff_raise;
						}
						else if (this.Velocity.Y > 3f)
						{
							this.CurrentSprite = Player.buff_fall;
						}
						else
						{
							this.CurrentSprite = Player.buff_top;
						}
					}
					else if (this.CurrentState == Player.PlayerState.land)
					{
						this.CurrentSprite = Player.buff_hard_land;
					}
					else if (this.CurrentState == Player.PlayerState.roll)
					{
						// If an enemy, Tube or JuiceBox will meet the hitbox within 18 predicted
						// updates, the body turns toward it and shows the kick wind-up.
						if (this.ReadFutureEnnemyCollision(18))
						{
							this.PlayerDirection = this.ReadFutureEnnemyDirection(18);
							this.CurrentSprite = Player.buff_before_kick;
						}
						else
						{
							this.CurrentSprite = Player.buff_roll;
						}
					}
					else if (this.CurrentState == Player.PlayerState.air_attack)
					{
						if (this.ReadFutureEnnemyCollision(18))
						{
							this.PlayerDirection = this.ReadFutureEnnemyDirection(18);
							this.CurrentSprite = Player.buff_before_kick;
						}
						else
						{
							this.CurrentSprite = Player.buff_kick;
						}
					}
					else if (this.CurrentState == Player.PlayerState.crouch)
					{
						this.CurrentSprite = Player.buff_crouch;
					}
					else if (this.CurrentState == Player.PlayerState.recover)
					{
						this.CurrentSprite = Player.buff_recover;
					}
					else if (this.CurrentState == Player.PlayerState.attack)
					{
						if (this.has_shotgun)
						{
							this.CurrentSprite = Player.buff_shotgun;
						}
						else if (this.punch_frames < 5)
						{
							this.CurrentSprite = Player.buff_punch_before;
						}
						else if (this.punch_frames == 5 || this.punch_frames == 6)
						{
							this.CurrentSprite = Player.buff_punch_smear;
						}
						else if (this.Velocity.LengthSquared() > 6.0 || this.punch_frames < 16)
						{
							this.CurrentSprite = Player.buff_punch;
						}
						else
						{
							this.CurrentSprite = Player.buff_punch_recover;
						}
					}
					break;
			}
			// An animation restarts only when the sprite object changes, so staying in one state
			// keeps it playing.
			if (this.CurrentSprite != this.PreviousSprite)
			{
				this.CurrentSprite.ResetAnimation();
			}
			this.CurrentSprite.direction = this.PlayerDirection;
			this.CurrentSprite.UpdateFrame(gameTime);
			// The mask offsets follow the sprite chosen this update, and DrawMask reads them by
			// that sprite's frameIndex.
			this.CurrentMaskPositionList = this.CurrentSprite.MaskRelativePosition;
			Player.MaskSprite.direction = this.PlayerDirection;
			Player.MaskSprite.UpdateFrame(gameTime);
			// Contact is checked against objects in every room of the world, not only the player's
			// own room.
			foreach (Room room in world.Rooms)
			{
				foreach (PhysicalObject stuff in room.Stuff)
				{
					if (stuff is Ennemy)
					{
						Ennemy ennemy = (Ennemy)stuff;
						// An enemy bumps the player only when its hitbox reaches the player's
						// hurtbox and the player's hitbox is not hitting it, so an active attack
						// avoids the bump.
						if (!ennemy.Hurtbox.Intersects(this.Hitbox) && ennemy.Hitbox.Intersects(this.Hurtbox))
						{
							Console.WriteLine("player auto bump");
							// The vertical part, min of the two centre Ys minus the enemy's, is
							// zero or negative, so the bump never points down. For example, being
							// 10 right and 20 above gives (10, -20), which scales to about (6.7,
							// -13.4) at length 15.
							Vector2 bump = new Vector2(this.Hurtbox.Center.X - ennemy.Hurtbox.Center.X, Math.Min(this.Hurtbox.Center.Y, ennemy.Hurtbox.Center.Y) - ennemy.Hurtbox.Center.Y);
							if (bump == new Vector2(0f, 0f))
							{
								bump = new Vector2(0f, -1f);
							}
							bump.Normalize();
							bump *= 15f;
							ennemy.player_touched = true;
							// The bump replaces the velocity only if moving by it does not hit the
							// world.
							if (!world.CheckCollision(this.Hurtbox, bump))
							{
								this.Velocity = bump;
							}
							// Damage applies only from enemies that are not knocked, with positive
							// damage, while not invulnerable. It then starts invulnerability.
							if (ennemy.enemyState != Ennemy.EnemyState.knocked && !this.invulnerability && ennemy.damage > 0.0)
							{
								this.LoseJuice(ennemy.damage, this.Velocity, true, 0.5f, 0.5f, false);
								this.Invulnerability();
							}
						}
					}
					else if (stuff is Car)
					{
						Car car = (Car)stuff;
						if (car.Hurtbox.Intersects(this.Hurtbox))
						{
							// A car costs a flat 35 juice and, through ByCar, can knock a weapon
							// off a slug.
							Console.WriteLine("player car bump");
							Vector2 bump = new Vector2(this.Hurtbox.Center.X - car.Hurtbox.Center.X, Math.Min(this.Hurtbox.Center.Y, car.Hurtbox.Center.Y) - car.Hurtbox.Center.Y);
							if (bump == new Vector2(0f, 0f))
							{
								bump = new Vector2(0f, -1f);
							}
							bump.Normalize();
							bump *= 15f;
							if (!world.CheckCollision(this.Hurtbox, bump))
							{
								this.Velocity = bump;
							}
							if (!this.invulnerability)
							{
								this.LoseJuice(35f, this.Velocity, false, 0.5f, 0.5f, true);
								this.Invulnerability();
							}
						}
					}
					else if (this.Hurtbox.Intersects(stuff.Hurtbox))
					{
						if (stuff.push_player)
						{
							// A pushing object drives the player away at its push_force. A zero
							// horizontal part becomes -1, so a centred overlap pushes left.
							Vector2 push = new Vector2(this.Hurtbox.Center.X - stuff.Hurtbox.Center.X, Math.Min(this.Hurtbox.Center.Y, stuff.Hurtbox.Center.Y) - stuff.Hurtbox.Center.Y);
							if (push.X == 0f)
							{
								push.X = -1f;
							}
							push.Normalize();
							push *= stuff.push_force;
							if (!world.CheckCollision(this.Hurtbox, push))
							{
								this.Velocity = push;
							}
						}
						// Particles whose Loss is false are pickups: each gives 1 juice up to the
						// BuffRange.Y cap and is removed from its room.
						if (stuff is JuiceParticle && !((JuiceParticle)stuff).Loss)
						{
							room.RemovedStuff.Add(stuff);
							SoundEffectPlayer.Play(Player.getbit, 1f, this.random.Next(0, 11) * 0.1f);
							VibrationManager.Vibrate(15);
							if (this.juice < JuiceBar.BuffRange.Y)
							{
								this.juice += 1f;
							}
						}
						// A bullet is removed and costs 1 juice. It knocks the body a quarter of
						// its horizontal speed unless attacking, charging or rolling; in the air,
						// that only happens while slower than half the bullet's speed, and it adds
						// a lift of 5.
						if (stuff is Bullet)
						{
							((Bullet)stuff).Owner.player_touched = true;
							stuff.ObjectRoom.RemovedStuff.Add(stuff);
							if (this.CurrentState != Player.PlayerState.attack && this.CurrentState != Player.PlayerState.charge_jump && this.CurrentState != Player.PlayerState.roll)
							{
								if (this.IsOnGround(world))
								{
									this.ApplyForce(new Vector2(stuff.Velocity.X / 4f, 0f));
								}
								else if (this.Velocity.X * this.Velocity.X < stuff.Velocity.X * stuff.Velocity.X / 4f)
								{
									this.ApplyForce(new Vector2(stuff.Velocity.X / 4f, -5f));
								}
							}
							this.LoseJuice(1f, stuff.Velocity, false, 0.5f, 0.5f, false);
						}
					}
				}
			}
			// The hitbox is rebuilt after base.Update, from the feet position and the HitboxSize
			// and HitboxOffset set above.
			base.Update(gameTime, world, this);
			this.Hitbox = this.UpdateHitbox(this.FeetPosition);
		}

		/// <summary>
		/// Draws the body through the Jam effect, which samples jam_texture over the current sheet
		/// frame.
		/// </summary>
		public void DrawBody(SpriteBatch spriteBatch)
		{
			if (this.death)
			{
				return;
			}
			Player.Jam.Parameters["jam_texture"].SetValue(Player.jam_texture);
			// Frames per row is texture width / frameWidth. The x offset is the column times
			// frameWidth and the y offset the row times frameHeight, e.g. frame 5 of 4 per row
			// sits at column 1 of row 1.
			float offset_x = this.CurrentSprite.frameIndex % (this.CurrentSprite.Texture.Width / this.CurrentSprite.frameWidth) * this.CurrentSprite.frameWidth;
			float offset_y = this.CurrentSprite.frameIndex / (this.CurrentSprite.Texture.Width / this.CurrentSprite.frameWidth) * this.CurrentSprite.frameHeight;
			Player.Jam.Parameters["spritesheet_offset_x"].SetValue(offset_x);
			Player.Jam.Parameters["spritesheet_offset_y"].SetValue(offset_y);
			Player.Jam.Parameters["spritesheet_width"].SetValue((float)this.CurrentSprite.Texture.Width);
			Player.Jam.Parameters["spritesheet_height"].SetValue((float)this.CurrentSprite.Texture.Height);
			Player.Jam.Parameters["frame_number_x"].SetValue((float)this.CurrentSprite.Texture.Width / this.CurrentSprite.frameWidth);
			Player.Jam.Parameters["frame_number_y"].SetValue((float)this.CurrentSprite.Texture.Height / this.CurrentSprite.frameHeight);
			// The scroll parameter cycles from 0 to 1 every 180 updates of the current form and
			// restarts on a form change.
			Player.Jam.Parameters["scroll"].SetValue(this.form_frames / 180f % 1f);
			Player.Jam.CurrentTechnique.Passes[0].Apply();
			// Invulnerable bodies blink, drawn only when lifetime % 15 is under 7. During a
			// transition they are drawn solid.
			if (!this.invulnerability)
			{
				this.CurrentSprite.DrawFromFeet(spriteBatch, this.FeetPosition, 0f, 1f);
				return;
			}
			if (this.transition)
			{
				this.CurrentSprite.DrawFromFeet(spriteBatch, this.FeetPosition, 0f, 1f);
				return;
			}
			if (this.lifetime % 15 < 7)
			{
				this.CurrentSprite.DrawFromFeet(spriteBatch, this.FeetPosition, 0f, 1f);
			}
		}

		/// <summary>
		/// Places the mask on the body each draw and draws it unless dead. The position update is
		/// skipped while unhabited, because Update moves the mask then.
		/// </summary>
		public void DrawMask(SpriteBatch spriteBatch)
		{
			// The mask offset's X sign follows the facing, so turning around flips which side it
			// is applied on.
			if (this.PlayerDirection == 1)
			{
				this.MaskSpriteOffset.X = 1f * Math.Abs(this.MaskSpriteOffset.X);
			}
			else
			{
				this.MaskSpriteOffset.X = -1f * Math.Abs(this.MaskSpriteOffset.X);
			}
			if (this.CurrentState != Player.PlayerState.unhabited)
			{
				if (this.CurrentSprite.isAnimated)
				{
					// Looping sprites read the offset one frame ahead, wrapping to 0 on the last
					// frame; other animated sprites read their own frame.
					if (this.CurrentSprite.loopAnimation)
					{
						this.CurrentMaskPosition = this.CurrentMaskPositionList[(this.CurrentSprite.frameIndex + 1) % this.CurrentSprite.totalFrames];
					}
					else
					{
						this.CurrentMaskPosition = this.CurrentMaskPositionList[this.CurrentSprite.frameIndex];
					}
				}
				else
				{
					this.CurrentMaskPosition = this.CurrentMaskPositionList[0];
				}
				// The frame's top-left is derived from the feet: half a frame width left and a
				// full frame height up, minus the mask offset.
				Vector2 sprite_origin = this.FeetPosition - new Vector2(this.CurrentSprite.frameWidth / 2, this.CurrentSprite.frameHeight) - this.MaskSpriteOffset;
				if (this.PlayerDirection == 1)
				{
					// The target leads the body by twice its velocity and is averaged with last
					// draw's position, so the gap halves each draw. For example, a target 100 away
					// is reached at 50, then 25.
					this.MaskPosition = (sprite_origin + 2f * this.Velocity + this.CurrentMaskPosition + this.MaskPosition) / 2f;
				}
				else
				{
					// Facing left mirrors the offset within the frame, frameWidth - x - mask
					// width. For example, x 53 in a 129-wide frame gives 76 minus the mask width.
					this.MaskPosition = (sprite_origin + 2f * this.Velocity + new Vector2(this.CurrentSprite.frameWidth - this.CurrentMaskPosition.X - Player.MaskSprite.frameWidth, this.CurrentMaskPosition.Y) + this.MaskPosition) / 2f;
				}
			}
			if (this.CurrentForm != Player.PlayerForm.dead)
			{
				Player.MaskSprite.TopLeftDraw(spriteBatch, this.MaskPosition, 1f);
			}
		}

		/// <summary>
		/// Stops the slug, then launches it at 14 sideways and 13 up. The cost grows with the bar:
		/// 0.3 + 1.5 * fullness, so half full costs 1.05.
		/// </summary>
		private void SlimePunch()
		{
			this.HitboxSize = this.HurtboxSize;
			SoundEffectPlayer.Play(Player.woosh, 1f, 0f);
			this.CurrentState = Player.PlayerState.attack;
			this.PlayerDirection = Input.direction;
			this.Velocity.Y = 0f;
			this.Velocity.X = 0f;
			// The spray goes opposite the held direction, opposing the launch.
			this.LoseJuice(0.3f + JuiceBar.fullness * 1.5f, new Vector2(-Input.movement_direction * 10, 0f), false, 0.5f, 0.5f, false);
			this.ApplyForce(new Vector2(14 * Input.movement_direction, -13f));
		}

		/// <summary>
		/// Starts the human kick from a standstill with a small hop of 3 sideways and 10 up.
		/// Update's air_attack case later adds the dive.
		/// </summary>
		private void AirKick()
		{
			this.LoseJuice(0.8f, new Vector2(-this.PlayerDirection, -5f), false, 0.5f, 0.5f, false);
			Input.double_tap_waiting_frames = 0;
			this.CurrentState = Player.PlayerState.air_attack;
			this.Velocity = new Vector2(0f, 0f);
			this.PlayerDirection = Input.direction;
			this.ApplyForce(new Vector2(Input.direction * 3, -10f));
		}

		/// <summary>
		/// Called once to start and then once per Update while on. Starting zeroes the counter
		/// before incrementing, so a fresh hit lasts until the count passes 80, about 81 updates,
		/// and it cannot end on an update marked as transition.
		/// </summary>
		private void Invulnerability()
		{
			if (!this.invulnerability)
			{
				this.invulnerability = true;
				this.invulnerability_frames = 0;
			}
			this.invulnerability_frames++;
			if (this.invulnerability_frames > 80 && !this.transition)
			{
				this.invulnerability = false;
			}
		}

		/// <summary>
		/// Predicts update i as the feet plus i steps of the current velocity, moved down by
		/// Gravity * i, and tests the hitbox there from i = 0 up to frames - 1. It uses the current
		/// HitboxSize, so it finds only what the present hitbox shape would hit.
		/// </summary>
		private bool ReadFutureEnnemyCollision(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				Vector2 feetPosition = this.FeetPosition + this.Velocity * i + new Vector2(0f, this.Gravity * i);
				Rectangle rectangle = this.UpdateHitbox(feetPosition);
				foreach (Room room in this.world.Rooms)
				{
					foreach (PhysicalObject stuff in room.Stuff)
					{
						if ((stuff is Ennemy || stuff is Tube || stuff is JuiceBox) && rectangle.Intersects(stuff.Hurtbox))
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Runs the same prediction but returns the sign of the first hit object's centre X minus
		/// the predicted box's centre. It returns 1 or -1, or 0 when centred or when nothing is
		/// hit.
		/// </summary>
		private int ReadFutureEnnemyDirection(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				Vector2 feetPosition = this.FeetPosition + this.Velocity * i + new Vector2(0f, this.Gravity * i);
				Rectangle rectangle = this.UpdateHitbox(feetPosition);
				foreach (Room room in this.world.Rooms)
				{
					foreach (PhysicalObject stuff in room.Stuff)
					{
						if ((stuff is Ennemy || stuff is Tube || stuff is JuiceBox) && rectangle.Intersects(stuff.Hurtbox))
						{
							return Math.Sign(stuff.Hurtbox.Center.X - rectangle.Center.X);
						}
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Runs the same prediction against enemies and Tubes only. It returns the current hurtbox
		/// centre minus the first hit object's centre, or zero when nothing is hit.
		/// </summary>
		private Vector2 ReadFutureEnnemyRelativePosition(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				Vector2 feetPosition = this.FeetPosition + this.Velocity * i + new Vector2(0f, this.Gravity * i);
				Rectangle rectangle = this.UpdateHitbox(feetPosition);
				foreach (Room room in this.world.Rooms)
				{
					foreach (PhysicalObject stuff in room.Stuff)
					{
						if ((stuff is Ennemy || stuff is Tube) && rectangle.Intersects(stuff.Hurtbox))
						{
							return this.Hurtbox.Center.ToVector2() - stuff.Hurtbox.Center.ToVector2();
						}
					}
				}
			}
			return Vector2.Zero;
		}

		/// <summary>
		/// A zero HitboxSize yields an empty rectangle at the origin. With no offset, the box is
		/// centred on the feet X and rises HitboxSize.Y above the feet; otherwise it starts at the
		/// feet plus the offset.
		/// </summary>
		private Rectangle UpdateHitbox(Vector2 FPosition)
		{
			Rectangle result = default(Rectangle);
			if (this.HitboxSize != new Vector2(0f, 0f))
			{
				if (this.HitboxOffset == Vector2.Zero)
				{
					result.X = (int)Math.Floor(FPosition.X - this.HitboxSize.X / 2f);
					result.Y = (int)Math.Floor(FPosition.Y - this.HitboxSize.Y);
					result.Width = (int)Math.Ceiling(this.HitboxSize.X);
					result.Height = (int)Math.Ceiling(this.HitboxSize.Y);
				}
				else
				{
					result.X = (int)Math.Floor(FPosition.X + this.HitboxOffset.X);
					result.Y = (int)Math.Floor(FPosition.Y + this.HitboxOffset.Y);
					result.Width = (int)Math.Ceiling(this.HitboxSize.X);
					result.Height = (int)Math.Ceiling(this.HitboxSize.Y);
					if (this.PlayerDirection == -1)
					{
						// Facing left shifts the box by -(width + 2 * offsetX), mirroring it about
						// the feet. For example, a 90-wide box at offset 0 moves from X..X+90 to
						// X-90..X.
						result.Offset(new Vector2(-1f * (this.HitboxSize.X + 2f * this.HitboxOffset.X), 0f));
					}
				}
			}
			else
			{
				result = new Rectangle(0, 0, 0, 0);
			}
			return result;
		}

		/// <summary>
		/// Lowers juice and sprays particles from the hurtbox. Enemy hits are scaled by room depth,
		/// and enemy or car hits on a slug knock off a weapon.
		/// </summary>
		private void LoseJuice(float Quantity, Vector2 Direction, bool ByEnnemy = false, float x_offset = 0.5f, float y_offset = 0.5f, bool ByCar = false)
		{
			// A slug hit by an enemy or car drops a weapon. It is the only one held, or a random
			// one when both are held, with a HUD update, a sound and a debris particle.
			if ((ByCar || ByEnnemy) && this.CurrentForm == Player.PlayerForm.slug && (this.has_saber || this.has_shotgun))
			{
				int lost_weapon;
				if (this.has_saber && !this.has_shotgun)
				{
					lost_weapon = 0;
				}
				else if (!this.has_saber && this.has_shotgun)
				{
					lost_weapon = 1;
				}
				else
				{
					lost_weapon = PhysicalObject.r.Next(0, 2);
				}
				if (lost_weapon == 0)
				{
					this.has_saber = false;
					HUD.SabreIcon.enabled = false;
					SoundEffectPlayer.Play(Player.lose_saber, 1f, 0f);
					this.ObjectRoom.Particles.Add(new Debris(this.Hurtbox.Center.ToVector2(), this.ObjectRoom, PhysicalObject.SaberParticle, new Vector2(-12 * this.PlayerDirection, -10f), 1f, 30, false));
				}
				else if (lost_weapon == 1)
				{
					this.has_shotgun = false;
					HUD.ShotgunIcon.enabled = false;
					SoundEffectPlayer.Play(Player.lose_saber, 1f, 0f);
					this.ObjectRoom.Particles.Add(new Debris(this.Hurtbox.Center.ToVector2(), this.ObjectRoom, PhysicalObject.ShotgunParticle, new Vector2(-12 * this.PlayerDirection, -10f), 1f, 30, false));
				}
			}
			if (ByEnnemy)
			{
				// Enemy damage is scaled by 0.5 + 0.05 * room index and capped at 50. For example,
				// room 10 gives a factor of 1, and in room 20 a hit of 40 would be 60 but is cut
				// to 50.
				float damage = Quantity * (0.5f + this.ObjectRoom.index * 0.05f);
				if (damage > 50f)
				{
					damage = 50f;
				}
				// A slug that a hit of over 30 would kill by less than 15 keeps 4 juice. For
				// example, juice 35 and damage 40 fail the first test, and 35 - 25 = 10 passes the
				// second, so the damage becomes 31.
				if (this.CurrentForm == Player.PlayerForm.slug && damage > 30f && this.juice - damage < 0f && this.juice - (damage - 15f) > 0f)
				{
					damage = this.juice - 4f;
				}
				// A NaN damage or quantity is skipped, so juice is left unchanged.
				if (!float.IsNaN(damage))
				{
					this.juice -= damage;
				}
			}
			else if (!float.IsNaN(Quantity))
			{
				this.juice -= Quantity;
			}
			// The particle count comes from the raw Quantity, not the scaled damage, clamped to 4
			// through 25. A 0.3 drip gives 4 particles, 4.5 gives 5, and 35 gives 25.
			if (Quantity < 4f)
			{
				Quantity = 4f;
			}
			if (Quantity > 25f)
			{
				Quantity = 25f;
			}
			for (int i = 0; i < Quantity; i++)
			{
				PhysicalObject.r.Next(-10, 11);
				// Each particle starts at x_offset and y_offset fractions across the hurtbox,
				// where 0.5, 0.5 is the centre. It moves at 1.3 times Direction plus a random -5
				// to 5 sideways and -10 to -1 vertically.
				this.ObjectRoom.Particles.Add(new JuiceParticle(this.Hurtbox.Location.ToVector2() + new Vector2(this.Hurtbox.Width * x_offset, this.Hurtbox.Height * y_offset), 1.3f * Direction + new Vector2(PhysicalObject.r.Next(-5, 6), PhysicalObject.r.Next(-10, 0)), this.ObjectRoom, 1, true));
			}
		}

		/// <summary>
		/// Lets other objects knock the player. Sideways parts smaller than about 0.707 are
		/// replaced with 0.5, so a near-vertical bump drifts right.
		/// </summary>
		public void Bump(Vector2 Bump)
		{
			if (Bump.X * Bump.X < 0.5f)
			{
				Bump.X = 0.5f;
			}
			// A bumped roll turns into the kick state with 8 upward, taking the bump's sideways
			// speed and facing against it, at 0.5 juice.
			if (this.CurrentState == Player.PlayerState.roll)
			{
				this.CurrentState = Player.PlayerState.air_attack;
				this.Velocity.Y = -8f;
				this.Velocity.X = Bump.X;
				this.LoseJuice(0.5f, new Vector2(-this.PlayerDirection, -3f), false, 0.5f, 0.5f, false);
				if (Bump.X > 0f)
				{
					this.PlayerDirection = -1;
					return;
				}
				this.PlayerDirection = 1;
				return;
			}
			else
			{
				if (this.CurrentState == Player.PlayerState.air_attack)
				{
					// A bumped kick is thrown at least 16 upward and loses any waiting double tap.
					Bump.Y = Math.Min(Bump.Y, -16f);
					Input.double_tap_waiting_frames = 0;
				}
				else if (this.CurrentState == Player.PlayerState.crouch)
				{
					this.CurrentState = Player.PlayerState.crouch;
					this.Velocity.Y = -16f;
					this.Velocity.X = Bump.X / 2f;
					return;
				}
				this.Velocity = Bump;
				return;
			}
		}

		/// <summary>
		/// Moves up one form when there is room for the larger hurtbox at the feet; if there isn't,
		/// nothing changes on this update. A buff body, which has no higher form, may instead get
		/// mask 3.
		/// </summary>
		private void Upgrade()
		{
			Console.WriteLine("UPGRADE CALLED");
			if (this.CurrentForm == Player.PlayerForm.slug)
			{
				Input.double_tap_waiting_frames = 0;
				// Upgrading to human moves the tutorial progress from 1 to 2 and posts a
				// notification.
				if (!this.world.CheckCollision(this.FeetPosition, Player.human_hurtboxSize))
				{
					if (Save.Instance.unlocked_tutorial == 1)
					{
						Save.Instance.unlocked_tutorial = 2;
						Menu.Notifications.Add(new CustomNotification(Translator.Translate("new_tuto")));
					}
					this.transition = true;
					this.Invulnerability();
					// The change starts invulnerability under the transition flag, adds 5 juice
					// and sprays 30 particles outward at speed 20.
					this.juice += 5f;
					this.CurrentForm = Player.PlayerForm.human;
					this.CurrentState = Player.PlayerState.slime_to_human;
					this.HurtboxSize = Player.human_hurtboxSize;
					for (int i = 0; i < 30; i++)
					{
						Vector2 burst = new Vector2(PhysicalObject.r.Next(-100, 101), PhysicalObject.r.Next(-100, 101));
						burst.Normalize();
						burst *= 20f;
						this.ObjectRoom.Particles.Add(new JuiceParticle(this.Hurtbox.Center.ToVector2(), burst, this.ObjectRoom, 1, true));
					}
					return;
				}
			}
			else if (this.CurrentForm == Player.PlayerForm.human)
			{
				if (!this.world.CheckCollision(this.FeetPosition, Player.buff_hurtboxSize))
				{
					if (Save.Instance.unlocked_tutorial == 2)
					{
						Save.Instance.unlocked_tutorial = 3;
						Menu.Notifications.Add(new CustomNotification(Translator.Translate("new_tuto")));
					}
					this.transition = true;
					this.Invulnerability();
					this.juice += 5f;
					this.CurrentForm = Player.PlayerForm.buff;
					// A human punching forward without a shotgun stays in attack as a buff;
					// otherwise it plays the growth animation.
					if (this.CurrentState == Player.PlayerState.attack && this.Velocity.X * this.PlayerDirection > 0f && !this.has_shotgun)
					{
						this.CurrentState = Player.PlayerState.attack;
					}
					else
					{
						this.CurrentState = Player.PlayerState.human_to_buff;
					}
					this.HurtboxSize = Player.buff_hurtboxSize;
					Input.double_tap_waiting_frames = 0;
					for (int j = 0; j < 30; j++)
					{
						Vector2 burst = new Vector2(PhysicalObject.r.Next(-100, 101), PhysicalObject.r.Next(-100, 101));
						burst.Normalize();
						burst *= 30f;
						this.ObjectRoom.Particles.Add(new JuiceParticle(this.Hurtbox.Center.ToVector2(), burst, this.ObjectRoom, 1, true));
					}
					return;
				}
			}
			else if (this.CurrentForm == Player.PlayerForm.buff)
			{
				Input.double_tap_waiting_frames = 0;
				// When MaskSprite compares equal to the sprite of a new Mask(0), mask 3 is
				// unlocked and worn.
				if (Player.MaskSprite == new Mask(0).sprite)
				{
					Mask.UnlockMask(3);
					this.ChangeMask(3, true);
				}
			}
		}

		/// <summary>
		/// Steps down one form per call. A human becomes a slug, for 2 juice, only if the slug
		/// hurtbox fits at the feet; a buff becomes human, for 5 juice, with no space check. The
		/// form set by the first branch keeps the second from running on the same call.
		/// </summary>
		private void Downgrade()
		{
			Console.WriteLine("DOWNGRADE CALLED");
			if (this.CurrentForm == Player.PlayerForm.human && !this.world.CheckCollision(this.FeetPosition, Player.slime_hurtboxSize))
			{
				this.transition = true;
				this.Invulnerability();
				this.juice -= 2f;
				this.CurrentForm = Player.PlayerForm.slug;
				// A human punching forward stays in attack as a slug, keeping its momentum.
				if (this.CurrentState == Player.PlayerState.attack && this.Velocity.X * this.PlayerDirection > 0f)
				{
					this.CurrentState = Player.PlayerState.attack;
				}
				else
				{
					this.CurrentState = Player.PlayerState.human_to_slime;
				}
				this.HurtboxSize = Player.slime_hurtboxSize;
			}
			if (this.CurrentForm == Player.PlayerForm.buff)
			{
				this.transition = true;
				this.Invulnerability();
				this.juice -= 5f;
				this.CurrentForm = Player.PlayerForm.human;
				this.CurrentState = Player.PlayerState.buff_to_human;
				this.HurtboxSize = Player.human_hurtboxSize;
				Input.double_tap_waiting_frames = 0;
			}
		}

		/// <summary>
		/// Puts the mask 500 units above the feet, the edge of the band where the unhabited form
		/// starts dropping it.
		/// </summary>
		public void MaskFall()
		{
			this.MaskPosition = this.FeetPosition - new Vector2(0f, 500f);
		}

		/// <summary>
		/// Records the deepest room index reached and grants up to three one-time masks, each
		/// guarded by its own flag.
		/// </summary>
		public override void CheckForRoomChange()
		{
			if (this.ObjectRoom.index > this.current_best_score)
			{
				this.current_best_score = this.ObjectRoom.index;
			}
			// The arrow mask unlocks on reaching room 1 after the best room reached the end of the
			// fixed biomes.
			if (this.ObjectRoom.index == 1 && this.current_best_score >= this.world.EndOfTraditionnalBiomes && !this.arrow_mask_obtained)
			{
				Mask.UnlockMask(15);
				this.ChangeMask(15, true);
				this.arrow_mask_obtained = true;
			}
			// Mask 6 is granted on reaching the room two past the first biome's length with no
			// kills.
			if (this.ObjectRoom.index == this.world.BiomesLength[0] + 2 && this.world.KillCount == 0 && !this.peace_mask_obtained)
			{
				Mask.UnlockMask(6);
				this.ChangeMask(6, true);
				this.peace_mask_obtained = true;
			}
			// Mask 23 is granted on reaching the room two past the cumulated length of the first
			// two biomes with no innocent hits.
			if (this.ObjectRoom.index == this.world.CumulatedBiomesLength[1] + 2 && this.world.InnocentHitCount == 0 && !this.neutral_mask_obtained)
			{
				Mask.UnlockMask(23);
				this.ChangeMask(23, true);
				this.neutral_mask_obtained = true;
			}
		}

		/// <summary>
		/// Resolves movement vertical first, then horizontal, updating the hurtbox between the two
		/// passes so the second pass tests the already-moved box.
		/// </summary>
		public override void CheckCollisions(World world)
		{
			// The probe step is the velocity rounded away from zero on each axis. For example,
			// (2.3, -0.4) becomes (3, -1), so sub-unit motion still tests the next whole unit.
			Vector2 step = this.Velocity;
			if (step.Y > 0f)
			{
				step.Y = (float)Math.Ceiling(step.Y);
			}
			if (step.X > 0f)
			{
				step.X = (float)Math.Ceiling(step.X);
			}
			if (step.Y < 0f)
			{
				step.Y = (float)Math.Floor(step.Y);
			}
			if (step.X < 0f)
			{
				step.X = (float)Math.Floor(step.X);
			}
			// Solid objects that the next frame's attack hitbox would overlap get player_hit set.
			// This uses the hitbox, not the hurtbox.
			Rectangle next_hitbox = this.UpdateHitbox(this.FeetPosition + step);
			foreach (Room room in world.Rooms)
			{
				foreach (PhysicalObject stuff in room.Stuff)
				{
					if (stuff.is_solid && stuff != this && next_hitbox.Intersects(stuff.Hurtbox))
					{
						stuff.player_hit = true;
					}
				}
			}
			// The first solid object or world hit on the vertical probe reverses vertical speed
			// scaled by GroundBounceFactor. A factor of 0 stops it dead.
			this.groundcollision = false;
			foreach (Room room in world.Rooms)
			{
				foreach (PhysicalObject stuff in room.Stuff)
				{
					if (!this.groundcollision && stuff.is_solid && stuff != this && stuff.CheckCollision(this.Hurtbox, new Vector2(0f, step.Y)))
					{
						this.Velocity.Y = -this.GroundBounceFactor * this.Velocity.Y;
						this.groundcollision = true;
					}
				}
			}
			if (!this.groundcollision && world.CheckCollision(this.Hurtbox, new Vector2(0f, step.Y)))
			{
				this.Velocity.Y = -this.GroundBounceFactor * this.Velocity.Y;
				this.groundcollision = true;
			}
			// The feet move by the possibly bounced velocity, and the hurtbox's Y and height are
			// refreshed before the horizontal test.
			this.FeetPosition.Y = this.FeetPosition.Y + this.Velocity.Y;
			this.Hurtbox.Y = (int)Math.Floor(this.FeetPosition.Y - this.HurtboxSize.Y);
			this.Hurtbox.Height = (int)Math.Floor(this.HurtboxSize.Y);
			// The horizontal pass works the same way, using WallBounceFactor and the X part of the
			// probe.
			this.wallcollision = false;
			foreach (Room room in world.Rooms)
			{
				foreach (PhysicalObject stuff in room.Stuff)
				{
					if (!this.wallcollision && stuff.is_solid && stuff != this && stuff.CheckCollision(this.Hurtbox, new Vector2(step.X, 0f)))
					{
						this.Velocity.X = -this.WallBounceFactor * this.Velocity.X;
						this.wallcollision = true;
					}
				}
			}
			if (!this.wallcollision && world.CheckCollision(this.Hurtbox, new Vector2(step.X, 0f)))
			{
				this.Velocity.X = -this.Velocity.X * this.WallBounceFactor;
				this.wallcollision = true;
			}
			this.FeetPosition.X = this.FeetPosition.X + this.Velocity.X;
			this.Hurtbox.X = (int)Math.Floor(this.FeetPosition.X - this.HurtboxSize.X / 2f);
			this.Hurtbox.Width = (int)Math.Floor(this.HurtboxSize.X);
		}

		/// <summary>
		/// Only the first call shows the game over menu and spawns effects. The death flag makes
		/// later calls only reassert the dead form.
		/// </summary>
		private void Death()
		{
			if (!this.death)
			{
				// A run with no kills reports as pacifist and one with no innocent hits as
				// neutral, both with the current room index. Any other run reports the best room
				// reached.
				if (this.world.KillCount == 0)
				{
					Menu.GameOverMenu(this.ObjectRoom.index, World.RunType.pacifist);
				}
				else if (this.world.InnocentHitCount == 0)
				{
					Menu.GameOverMenu(this.ObjectRoom.index, World.RunType.neutral);
				}
				else
				{
					Menu.GameOverMenu(this.current_best_score, World.RunType.regular);
				}
				SoundEffectPlayer.Play(Player.game_over, 1f, 0f);
				// Sixty burst particles go into NewStuff rather than Particles, and the worn mask
				// is dropped as a DroppedMask with a random toss.
				for (int i = 0; i < 60; i++)
				{
					Vector2 burst = new Vector2(PhysicalObject.r.Next(-100, 101), PhysicalObject.r.Next(-100, 101));
					burst.Normalize();
					burst *= 30f;
					this.ObjectRoom.NewStuff.Add(new JuiceParticle(this.Hurtbox.Center.ToVector2(), burst, this.ObjectRoom, 1, false));
				}
				this.ObjectRoom.NewStuff.Add(new DroppedMask(this.FeetPosition, new Vector2(PhysicalObject.r.Next(-10, 10), PhysicalObject.r.Next(-20, -5)) * 1.2f, Player.MaskSprite, this.ObjectRoom));
				// A zero hurtbox keeps the dead body from touching anything.
				this.HurtboxSize = new Vector2(0f, 0f);
			}
			this.death = true;
			this.CurrentForm = Player.PlayerForm.dead;
		}

		/// <summary>
		/// Replaces the shared MaskSprite and this player's offset with those of mask ID.
		/// </summary>
		public void ChangeMask(int ID, bool drop_previous = true)
		{
			Player.MaskSprite = new Mask(ID).sprite;
			this.MaskSpriteOffset = new Mask(ID).MaskOffset;
		}

		/// <summary>
		/// Body sprites shared by every Player, loaded by LoadContent. Each is a single Sprite
		/// object, so its animation state is shared too.
		/// </summary>
		private static Sprite slug_idle;

		private static Sprite slug_walk;

		private static Sprite slug_charge;

		private static Sprite slug_hold;

		private static Sprite slug_rise;

		private static Sprite slug_top;

		private static Sprite slug_fall;

		private static Sprite slug_land;

		private static Sprite slug_charge_attack;

		private static Sprite slug_attack;

		private static Sprite slug_punch_down;

		private static Sprite human_walk;

		private static Sprite human_bell;

		private static Sprite human_to_bell;

		private static Sprite human_idle2;

		private static Sprite human_pet;

		private static Sprite human_charge;

		private static Sprite human_hold;

		private static Sprite human_rise;

		private static Sprite human_top;

		private static Sprite human_fall;

		private static Sprite human_air_attack;

		private static Sprite human_punch;

		private static Sprite human_charge_punch;

		private static Sprite human_saber;

		private static Sprite human_charge_saber;

		private static Sprite human_after_saber;

		private static Sprite slime_to_human;

		private static Sprite human_to_slime;

		private static Sprite human_to_buff;

		private static Sprite buff_to_human;

		private static Sprite unhabited;

		private static Sprite buff_idle;

		private static Sprite buff_walk;

		private static Sprite buff_charge;

		private static Sprite buff_hold;

		private static Sprite buff_roll;

		private static Sprite buff_raise;

		private static Sprite buff_top;

		private static Sprite buff_fall;

		private static Sprite buff_hard_land;

		private static Sprite buff_recover;

		private static Sprite buff_kick;

		private static Sprite buff_punch;

		private static Sprite buff_punch_recover;

		private static Sprite buff_punch_before;

		private static Sprite buff_punch_smear;

		private static Sprite buff_shotgun;

		private static Sprite buff_before_kick;

		private static Sprite buff_before_crouch;

		private static Sprite buff_crouch;

		/// <summary>
		/// Static and public, so the HUD, the drop on death and any other Player see the same mask.
		/// </summary>
		public static Sprite MaskSprite;

		/// <summary>
		/// Sounds are loaded once by LoadContent and played through SoundEffectPlayer.
		/// </summary>
		private static SoundEffect slime_slide;

		private static SoundEffect slime_land;

		private static SoundEffect slime_small_sound;

		private static SoundEffect woosh;

		private static SoundEffect getbit;

		private static SoundEffect bell;

		private static SoundEffect clap;

		private static SoundEffect jumplight;

		private static SoundEffect jumpheavy;

		private static SoundEffect fallheavy;

		private static SoundEffect bounce;

		private static SoundEffect game_over;

		private static SoundEffect saber;

		private static SoundEffect lose_saber;

		private static SoundEffect shotgun;

		/// <summary>
		/// DrawBody sets this shader's frame, sheet size and scroll parameters before each body
		/// draw.
		/// </summary>
		private static Effect Jam;

		private static Texture2D jam_texture;

		/// <summary>
		/// World position of the mask's top-left corner. Update drives it while unhabited, and
		/// DrawMask smooths it toward the body otherwise.
		/// </summary>
		public Vector2 MaskPosition;

		/// <summary>
		/// The mask's draw offset, taken from the worn mask; DrawMask sets the sign of its X from
		/// the facing.
		/// </summary>
		public Vector2 MaskSpriteOffset;

		public Vector2 CurrentMaskPosition;

		/// <summary>
		/// X of the last saber trail debris, advanced in 75-unit steps during a dash.
		/// </summary>
		public Vector2 LastTrailGenerated;

		/// <summary>
		/// Per-frame mask offsets of the current sprite, refreshed every Update.
		/// </summary>
		private List<Vector2> CurrentMaskPositionList;

		/// <summary>
		/// Update compares these with their Previous copies to reset state_frames and form_frames.
		/// </summary>
		public Player.PlayerState CurrentState;

		public Player.PlayerState PreviousState;

		public Player.PlayerForm CurrentForm;

		public Player.PlayerForm PreviousForm;

		private World world;

		/// <summary>
		/// HitboxSize is zero unless a state sets it this frame. A zero HitboxOffset centres the
		/// box on the feet; a nonzero one places it relative to the feet and mirrors it when facing
		/// left.
		/// </summary>
		public Vector2 HitboxSize;

		public Vector2 HitboxOffset;

		/// <summary>
		/// Rebuilt at the end of every Update and tested against enemies' hurtboxes for the bump
		/// exemption.
		/// </summary>
		public Rectangle Hitbox;

		/// <summary>
		/// Set by LoadContent. The constructor and Downgrade use the slime size, while Upgrade and
		/// Downgrade use the others to test for free space.
		/// </summary>
		private static Vector2 slime_hurtboxSize;

		internal static Vector2 human_hurtboxSize;

		internal static Vector2 buff_hurtboxSize;

		/// <summary>
		/// 1 faces right and -1 left. DrawMask mirrors for any value but 1, while UpdateHitbox
		/// mirrors only for -1.
		/// </summary>
		public int PlayerDirection;

		/// <summary>
		/// Incremented on each return to human idle; every third entry plays the bell.
		/// </summary>
		public int human_idle_count;

		/// <summary>
		/// Updates spent holding the charge. It sets the jump strength and juice cost and is zeroed
		/// on release.
		/// </summary>
		private int jumpcharge;

		/// <summary>
		/// Counts invulnerable updates; Invulnerability ends the state once this passes 80.
		/// </summary>
		private int invulnerability_frames;

		/// <summary>
		/// Grounded updates in a slug attack; it ends the attack past 15.
		/// </summary>
		private int punch_ground_counter;

		/// <summary>
		/// Updates since the charge was released; the jump fires past 2 for the human and past 3
		/// for the buff.
		/// </summary>
		private int wait_before_jump;

		/// <summary>
		/// Updates into a buff attack. It drives the punch timeline and the shotgun's minimum of
		/// 15.
		/// </summary>
		private int punch_frames;

		/// <summary>
		/// Completed pets; the first pet with no kills and the third pet each unlock a mask.
		/// </summary>
		private int dog_pet_count;

		/// <summary>
		/// Highest room index reached this run, used for the regular game over score and the
		/// return-to-room-1 mask.
		/// </summary>
		private int current_best_score;

		/// <summary>
		/// While set, enemies and cars deal no damage and DrawBody blinks unless in transition.
		/// </summary>
		public bool invulnerability;

		/// <summary>
		/// Set by Death; it stops DrawBody and makes later Death calls skip the menu and effects.
		/// </summary>
		public bool death;

		/// <summary>
		/// Cleared at the start of each Update and set by transition states, Upgrade and Downgrade.
		/// While set, invulnerability cannot expire and the body is drawn without blinking.
		/// </summary>
		public bool transition;

		/// <summary>
		/// Keep each one-time mask from being granted again in the same run.
		/// </summary>
		public bool peace_mask_obtained;

		public bool arrow_mask_obtained;

		public bool neutral_mask_obtained;

		/// <summary>
		/// The saber changes the human attack and the shotgun the buff attack. A slug hit by an
		/// enemy or car loses one of them, with the matching HUD icon.
		/// </summary>
		public bool has_saber;

		public bool has_shotgun;

		/// <summary>
		/// Backing store for juice.
		/// </summary>
		private float juice_value;
	}
}

/*
 * Drives whole gameplay scenarios through the shared game fixture and checks what the game state
 * shows after a set number of frames. Each test sets its starting point directly: it starts a run
 * or tutorial, enters a room or places the player's feet and velocity. It then steps frames or
 * presses screen sides and asserts on the player, the room's contents, the menus and the saved
 * scores. The Jump and WalkTo helpers turn touch input into movement for the buff's climb. Every
 * test mutates static state such as Save.Instance and Menu.State, so each sets the values it
 * asserts on before acting.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace MaskGame.Tests
{
    /// <summary>
    /// Classes in the "game" collection share one fixture and never run in parallel with each
    /// other, so a run or save left by one test is what the next one starts from.
    /// </summary>
    [Collection("game")]
    public class GameplayTests
    {
        readonly GameFixture game;

        public GameplayTests(GameFixture game)
        {
            this.game = game;
        }

        [Theory]
        [InlineData(2, Menu.MenuState.tutoriels, 60, 110)]
        [InlineData(3, Menu.MenuState.tutoriels, 90, 115)]
        public void ATutorialsFlagCompletesItAndReturnsToItsMenu(int tutorial, Menu.MenuState menu, int width, int height)
        {
            // Starting from 1 makes the later check meaningful: after the flag, tutorials_done
            // must equal the tutorial's own number, 2 or 3, not a leftover value.
            Save.Instance.tutorials_done = 1;
            game.Game.PlayTuto(tutorial);
            Player player = game.Game.player;
            Assert.Equal(new Vector2(width, height), player.HurtboxSize);
            Assert.True(game.World.is_tutorial);
            // Tutorial rooms are numbered from 1000, so tutorial 2 loads room 1002 and tutorial 3
            // loads room 1003.
            Assert.Equal(1000 + tutorial, player.ObjectRoom.ID);
            // The camera keeps its last rail past the room's last anchor.
            player.FeetPosition = new Vector2(player.ObjectRoom.CameraAnchors.Last().X + 10, player.FeetPosition.Y);
            game.Frames(1);
            // There is exactly one flag in a tutorial room, and Single throws otherwise. Two
            // frames let the touch register and the menu switch.
            player.FeetPosition = player.ObjectRoom.Stuff.OfType<Flag>().Single().FeetPosition;
            game.Frames(2);
            Assert.Equal(menu, Menu.State);
            Assert.Equal(tutorial, Save.Instance.tutorials_done);
            Assert.False(game.World.is_tutorial);
        }

        [Theory]
        [InlineData(674, true, false, Player.PlayerForm.human, 20)]
        [InlineData(675, false, true, Player.PlayerForm.buff, 2)]
        public void AWeaponStandGivesItsWeaponThatBreaksAJuiceBox(int room, bool saber, bool shotgun, Player.PlayerForm form, int frames_between_taps)
        {
            Player player = game.NewRun();
            Room weaponRoom = game.Enter(room, Room.Theme.japan);
            game.Frames(30);
            // Standing on the room's single stand for two frames is what grants the weapon. Room
            // 674 gives the saber and room 675 the shotgun, and each HUD icon must follow its
            // flag.
            player.FeetPosition = weaponRoom.Stuff.OfType<WeaponStand>().Single().FeetPosition;
            game.Frames(2);
            Assert.Equal(saber, player.has_saber);
            Assert.Equal(shotgun, player.has_shotgun);
            Assert.Equal(saber, HUD.SabreIcon.enabled);
            Assert.Equal(shotgun, HUD.ShotgunIcon.enabled);

            // The form that wields it taps twice toward a juice box: the buff's quick double tap
            // fires the shotgun, the human's slower second tap sets off the saber dash.
            game.Feed(45);
            // The 45 juice alone leaves the human form. Another 120 is only fed when the row
            // expects the buff, which is the form that carries the shotgun here.
            game.Feed(form == Player.PlayerForm.buff ? 120 : 0);
            Assert.Equal(form, player.CurrentForm);
            // The box is 250 to the right of the feet, on the side the taps below press, so either
            // weapon's reach has something to break.
            var box = new JuiceBox(player.FeetPosition + new Vector2(250, 0), weaponRoom);
            weaponRoom.Stuff.Add(box);
            game.Hold(30, false, false);
            game.Hold(2, false, true);
            game.Hold(frames_between_taps, false, false);
            game.Hold(2, false, true);
            game.Hold(30, false, false);
            Assert.DoesNotContain(box, weaponRoom.Stuff);
            Assert.NotEmpty(weaponRoom.Stuff.OfType<JuiceParticle>());
        }

        [Fact]
        public void EachDoubleTapOnASideHasTheWholeWindowForItsSecondTap()
        {
            game.NewRun();
            foreach (bool right in new[] { true, false })
            {
                foreach (int frames_between_taps in new[] { 5, 10 })
                {
                    // Twenty idle frames before each pair keep one iteration's second tap from
                    // counting as the first tap of the next. The gaps of 5 and 10 frames both have
                    // to fall inside the window.
                    game.Hold(20, false, false);
                    game.Hold(2, !right, right);
                    game.Hold(frames_between_taps, false, false);
                    game.Hold(1, !right, right);
                    Assert.True(right ? Input.double_tap_right : Input.double_tap_left);
                    // The second tap is held on, as to walk, so no new wait starts when it lifts.
                    game.Hold(15, !right, right);
                }
            }
        }

        [Fact]
        public void ARedLightSendsACarAtThePlayerCrossingIt()
        {
            Player player = game.NewRun();
            Room carRoom = game.Enter(300, Room.Theme.car);
            StopLight light = carRoom.Stuff.OfType<StopLight>().Single();
            Assert.Equal(StopLight.LightState.red, light.lightstate);
            player.FeetPosition = light.FeetPosition;
            player.Velocity = new Vector2(6, 0);
            player.PlayerDirection = 1;
            game.Frames(2);
            Car car = carRoom.Stuff.OfType<Car>().Single();
            // The car appears past the light on the side the player is moving toward, rightward at
            // velocity 6.
            Assert.True(car.FeetPosition.X > light.FeetPosition.X);
        }

        [Fact]
        public void TheBuffClimbsToTheSecretMaskAndBreaksTheStartWall()
        {
            Player player = game.NewRun();
            Room start = player.ObjectRoom;
            BreakableWall wall = start.Stuff.OfType<BreakableWall>().Single();
            SecretMask mask = start.Stuff.OfType<SecretMask>().Single();
            // Clearing slot 5 first means a true value later can only come from picking up the
            // mask in this test.
            Save.Instance.MasksUnlock[5] = false;
            // Juice past the top of the slug's bar, then of the human's, makes a buff.
            game.Feed(45);
            game.Feed(120);
            Assert.Equal(Player.PlayerForm.buff, player.CurrentForm);

            // From the start room's floor, by touch alone: a step, a second step by the ledge,
            // then the notch.
            Jump(player, 60, 1);
            // Each ledge's height is checked with a 2-unit margin on either side: about -270 for
            // the step and -540 for the second step.
            Assert.InRange(player.FeetPosition.Y, -272f, -268f);
            WalkTo(player, 315);
            Jump(player, 60, -1);
            Assert.InRange(player.FeetPosition.Y, -542f, -538f);
            WalkTo(player, -300);
            Jump(player, 60, -1);
            WalkTo(player, -400);
            Assert.DoesNotContain(mask, start.Stuff);
            Assert.True(Save.Instance.MasksUnlock[5]);
            Assert.Same(Mask.GetMask(5).sprite, Player.MaskSprite);

            // A buff's hard landing strikes both its sides.
            player.CurrentState = Player.PlayerState.land;
            // The feet are placed 50 past the wall's right edge, so the strike to the landing
            // buff's left side has to reach the wall.
            player.FeetPosition = new Vector2(wall.Hurtbox.Right + 50, -1);
            game.Frames(2);
            Assert.DoesNotContain(wall, start.Stuff);
            Assert.NotEmpty(start.Particles.OfType<Debris>());
        }

        /// <summary>Holds the side of the screen toward x until the feet pass it, or a wall stops them.</summary>
        void WalkTo(Player player, float x)
        {
            // Math.Sign gives the side to press, -1 or 1. If the feet are already at x, side is 0,
            // so nothing is pressed and the loop waits out all 120 frames.
            int side = Math.Sign(x - player.FeetPosition.X);
            // The loop stops when the sign of the remaining distance changes, meaning the feet
            // have passed x, or after 120 frames, which covers the case where a wall stops the
            // walk.
            for (int i = 0; i < 120 && Math.Sign(x - player.FeetPosition.X) == side; i++)
            {
                game.Hold(1, side < 0, side > 0);
            }
            // Forty idle frames let the player come to rest before the next step reads its
            // position.
            game.Hold(40, false, false);
        }

        /// <summary>
        /// Holds both sides for charge frames, lifts both so the buff jumps straight up, then steers
        /// toward side until it lands.
        /// </summary>
        void Jump(Player player, int charge, int side)
        {
            game.Hold(charge, true, true);
            game.Hold(5, false, false);
            // Steering lasts at least five frames so that the ground the jump started from is not
            // taken as a landing. It then goes on until IsOnGround holds, capped at 150 frames.
            for (int i = 0; i < 150 && (i < 5 || !player.IsOnGround(game.World)); i++)
            {
                game.Hold(1, side < 0, side > 0);
            }
            game.Hold(20, false, false);
        }

        [Fact]
        public void AnEnemyHitTwiceDiesCountsAKillAndLeavesACorpse()
        {
            Player player = game.NewRun();
            var guy = new EnnemyGuy(player.FeetPosition + new Vector2(300, 0), player.ObjectRoom, true);
            player.ObjectRoom.Stuff.Add(guy);
            // The enemy is expected to start with 2 life: each pass checks that life is now hit -
            // 1, that is 1 and then 0, and that the enemy is knocked back.
            for (int hit = 2; hit > 0; hit--)
            {
                player.CurrentState = Player.PlayerState.attack;
                player.Velocity = new Vector2(10, 0);
                player.FeetPosition = guy.FeetPosition - new Vector2(60, 0);
                game.Frames(1);
                Assert.Equal(hit - 1, guy.life);
                Assert.Equal(Ennemy.EnemyState.knocked, guy.enemyState);
                // Moving 600 to the left between hits takes the player out of contact, so the next
                // attack frame counts as a new hit.
                player.FeetPosition -= new Vector2(600, 0);
                game.Frames(1);
            }
            // 120 frames give the dead enemy time to leave the room. It may leave a Corpse or a
            // piece of furniture.
            game.Frames(120);
            Assert.DoesNotContain(guy, player.ObjectRoom.Stuff);
            Assert.Equal(1, game.World.KillCount);
            Assert.True(player.ObjectRoom.Stuff.OfType<Corpse>().Any() || player.ObjectRoom.furniture.Count > 0);
        }

        [Fact]
        public void JuiceCollectedPastTheTopOfTheBarTurnsTheSlugIntoTheHuman()
        {
            Player player = game.NewRun();
            Assert.Equal(Player.PlayerForm.slug, player.CurrentForm);
            for (int i = 0; i < 45; i++)
            {
                // Forty-five particles worth 1 each are spawned at the hurtbox centre, so all are
                // collected at once and fill the slug's bar.
                player.ObjectRoom.Stuff.Add(new JuiceParticle(player.Hurtbox.Center.ToVector2(), Vector2.Zero, player.ObjectRoom, 1));
            }
            game.Frames(3);
            Assert.Equal(Player.PlayerForm.human, player.CurrentForm);
            Assert.Equal(Player.PlayerState.slime_to_human, player.CurrentState);
        }

        [Theory]
        [InlineData(0, 0, World.RunType.pacifist)]
        [InlineData(2, 0, World.RunType.neutral)]
        [InlineData(2, 1, World.RunType.regular)]
        public void JuiceAtZeroEndsTheRunWithItsType(int kills, int innocentHits, World.RunType runType)
        {
            Player player = game.NewRun();
            game.World.KillCount = kills;
            game.World.InnocentHitCount = innocentHits;
            // All three high scores are zeroed so that only this run's score of 1 can appear.
            // Which field receives it depends on the kills and innocent hits: 0/0 gives pacifist,
            // 2/0 neutral and 2/1 regular.
            Save.Instance.HighScore = Save.Instance.HighPacificScore = Save.Instance.HighNeutralScore = 0;
            // A car takes 35 juice from a slug that has 20.
            player.ObjectRoom.Stuff.Add(new Car(player.FeetPosition, player.ObjectRoom));
            game.Frames(3);
            Assert.True(player.death);
            Assert.Equal(Menu.MenuState.gameover, Menu.State);
            Assert.Equal(runType == World.RunType.pacifist ? 1 : 0, Save.Instance.HighPacificScore);
            Assert.Equal(runType == World.RunType.neutral ? 1 : 0, Save.Instance.HighNeutralScore);
            // The general high score gets the score whatever the run type.
            Assert.Equal(1, Save.Instance.HighScore);
        }

        [Fact]
        public void CrossingRoomsStreamsTheirGroundAndRaisesTheScore()
        {
            Player player = game.NewRun();
            Room first = player.ObjectRoom;
            for (int i = 0; i < 3; i++)
            {
                // Placing the feet 100 past the current room's exit, just above it, moves the
                // player into the next room. Three passes from room 1 end in room 4.
                player.FeetPosition = player.ObjectRoom.Exit + new Vector2(100, -1);
                game.Frames(1);
            }
            Room current = player.ObjectRoom;
            // Only the ground of the neighbouring rooms, one back and one ahead, stays loaded. The
            // first room and the room two back are no longer in the world hitbox.
            Assert.Equal(4, current.index);
            Assert.DoesNotContain(first.Ground[0], game.World.LoadedWorldHitbox);
            Assert.DoesNotContain(current.PreviousRoom.PreviousRoom.Ground[0], game.World.LoadedWorldHitbox);
            Assert.Contains(current.PreviousRoom.Ground[0], game.World.LoadedWorldHitbox);
            Assert.Contains(current.NextRoom.Ground[0], game.World.LoadedWorldHitbox);

            Save.Instance.HighScore = 0;
            game.World.InnocentHitCount = game.World.KillCount = 1;
            player.ObjectRoom.Stuff.Add(new Car(player.FeetPosition, player.ObjectRoom));
            game.Frames(3);
            // With one kill and one innocent hit, the run ended in room 4 records 4 as the high
            // score. The run's score grows with the rooms crossed.
            Assert.Equal(4, Save.Instance.HighScore);
        }
    }
}

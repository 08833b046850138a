/*
 * Drives World.Update on fresh runs to check that objects land on the ground, bounce off walls,
 * and that rooms load as the player crosses exits. Each test builds its own player and world. The
 * shared game fixture supplies the time passed to each update, and its collection keeps these
 * tests from running in parallel.
 */
using Microsoft.Xna.Framework;
using Xunit;

namespace MaskGame.Tests
{
    [Collection("game")]
    public class WorldTests
    {
        readonly GameFixture game;

        public WorldTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Starts from a new bedrock room of index 0. Building the World around the player also
        /// creates the rooms before and after it.
        /// </summary>
        static (Player, World) NewRun()
        {
            var player = new Player(new Room(0, Room.Theme.bedrock));
            return (player, new World(player));
        }

        [Fact]
        public void FallingObjectStopsOnTheGround()
        {
            var (player, world) = NewRun();
            var box = new JuiceBox(new Vector2(700, -400), player.ObjectRoom);
            player.ObjectRoom.Stuff.Add(box);
            // Sixty updates give the box, dropped 400 above the ground, time to fall and come to
            // rest.
            for (int i = 0; i < 60; i++) world.Update(game.Time(), player);
            Assert.Equal(Vector2.Zero, box.Velocity);
            // Feet must settle near y 0, between -2 and 1.
            Assert.InRange(box.FeetPosition.Y, -2f, 1f);
            Assert.True(box.IsOnGround(world));
        }

        [Fact]
        public void ObjectBouncesOffAWallAtItsBounceFactor()
        {
            // The ledge of the start room's walled corner ends at x -200, from y -800 to -200.
            var (player, world) = NewRun();
            var mask = new DroppedMask(new Vector2(-180, -400), new Vector2(-20, 0), Mask.GetMask(0).sprite, player.ObjectRoom);
            player.ObjectRoom.Stuff.Add(mask);
            world.Update(game.Time(), player);
            Assert.True(mask.wallcollision);
            // Moving left at 20 into the wall, the mask rebounds at +10, so the bounce factor
            // halves and reverses its speed.
            Assert.Equal(10f, mask.Velocity.X);
            Assert.True(mask.FeetPosition.X > -180);
        }

        [Fact]
        public void CrossingTheExitEntersTheNextRoomAndGeneratesTheOneAfter()
        {
            var (player, world) = NewRun();
            Room start = player.ObjectRoom, second = start.NextRoom;
            // The room before the start loads with the world, so its ground stays in the hitbox
            // until the player moves on.
            Rectangle fillerGround = start.PreviousRoom.Ground[0];
            Assert.Contains(fillerGround, world.LoadedWorldHitbox);

            // Five units past the exit and one above it puts the player into the next room.
            player.FeetPosition = start.Exit + new Vector2(5, -1);
            world.Update(game.Time(), player);

            Assert.Same(second, player.ObjectRoom);
            Room third = second.NextRoom;
            Assert.NotNull(third);
            Assert.Same(second, third.PreviousRoom);
            Assert.Equal(second.Exit, third.Entrance);
            Assert.Equal(2, second.index);
            Assert.Equal(3, third.index);
            Assert.Contains(third.Ground[0], world.LoadedWorldHitbox);
            // Entering the second room drops the room two behind it, so the filler's ground leaves
            // the hitbox.
            Assert.DoesNotContain(fillerGround, world.LoadedWorldHitbox);

            // So deep that every room's weight rounds to zero, a room is still drawn.
            third.index = 1599;
            // Re-entering room 1599 must still generate room 1600.
            player.FeetPosition = third.Entrance + new Vector2(5, -1);
            world.Update(game.Time(), player);
            Assert.Equal(1600, third.NextRoom.index);
        }
    }
}

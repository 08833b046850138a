/*
 * Checks Sprite's frame timing on its own and the frame position Player passes to its body shader.
 * Each animation is advanced one fixture time step per UpdateFrame call. The asserts fix how many
 * calls each frame lasts, when frame_event is raised and when isOver becomes true for looping and
 * one-shot sprites.
 */
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace MaskGame.Tests
{
    [Collection("game")]
    public class SpriteTests
    {
        readonly GameFixture game;

        public SpriteTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void LoopingAnimationAdvancesEachFrameTimeAndStartsOver()
        {
            var sprite = new Sprite(4, 10, 10, 100, PhysicalObject.TubeSprite.Texture);
            // Five calls stay on frame 0 and the sixth moves to frame 1, so each frame lasts six
            // calls.
            for (int i = 0; i < 5; i++) sprite.UpdateFrame(game.Time());
            Assert.Equal(0, sprite.frameIndex);
            sprite.UpdateFrame(game.Time());
            Assert.Equal(1, sprite.frameIndex);
            Assert.Equal(1, sprite.frame_event);
            sprite.UpdateFrame(game.Time());
            Assert.Equal(-1, sprite.frame_event);
            // The 24th call in all completes four frames of six calls each: the looping sprite
            // wraps to frame 0 and reports isOver.
            for (int i = 0; i < 17; i++) sprite.UpdateFrame(game.Time());
            Assert.Equal(0, sprite.frameIndex);
            Assert.True(sprite.isOver);
        }

        [Fact]
        public void OneShotAnimationStopsOnItsLastFrameUntilReset()
        {
            var sprite = new Sprite(4, 10, 10, 100, PhysicalObject.TubeSprite.Texture, 1f, false);
            for (int i = 0; i < 23; i++) sprite.UpdateFrame(game.Time());
            Assert.Equal(3, sprite.frameIndex);
            Assert.False(sprite.isOver);
            // The one-shot sprite reaches its last frame after 23 calls and only reports isOver
            // after it has stayed there long enough.
            for (int i = 0; i < 60; i++) sprite.UpdateFrame(game.Time());
            Assert.Equal(3, sprite.frameIndex);
            Assert.True(sprite.isOver);
            sprite.ResetAnimation();
            Assert.Equal(0, sprite.frameIndex);
            Assert.False(sprite.isOver);
        }

        [Fact]
        public void ThePlayersBodyShaderIsGivenTheColumnAndRowOfItsFrame()
        {
            Player player = game.NewRun();
            Texture2D texture = PhysicalObject.TubeSprite.Texture;
            // Four frames to a row: frame 5 is the second of the second row.
            player.CurrentSprite = new Sprite(8, texture.Width / 4, 10, 100, texture) { frameIndex = 5 };
            var batch = new SpriteBatch(game.Game.GraphicsDevice);
            batch.Begin();
            player.DrawBody(batch);
            batch.End();
            var jam = (Effect)typeof(Player).GetField("Jam", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.Equal(texture.Width / 4, jam.Parameters["spritesheet_offset_x"].GetValueSingle());
            Assert.Equal(10, jam.Parameters["spritesheet_offset_y"].GetValueSingle());
        }
    }
}

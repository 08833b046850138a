using Microsoft.Xna.Framework;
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
            for (int i = 0; i < 5; i++) sprite.UpdateFrame(game.Time());
            Assert.Equal(0, sprite.frameIndex);
            sprite.UpdateFrame(game.Time());
            Assert.Equal(1, sprite.frameIndex);
            Assert.Equal(1, sprite.frame_event);
            sprite.UpdateFrame(game.Time());
            Assert.Equal(-1, sprite.frame_event);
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
            for (int i = 0; i < 60; i++) sprite.UpdateFrame(game.Time());
            Assert.Equal(3, sprite.frameIndex);
            Assert.True(sprite.isOver);
            sprite.ResetAnimation();
            Assert.Equal(0, sprite.frameIndex);
            Assert.False(sprite.isOver);
        }
    }
}

using System.IO;
using Xunit;

namespace MaskGame.Tests
{
    [Collection("game")]
    public class StartTests
    {
        readonly GameFixture game;

        public StartTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void FirstStartWritesTheSaveAndOpensTheFirstTutorial()
        {
            Assert.True(game.SaveWrittenAtStart);
            Assert.Equal(Menu.MenuState.closed, game.StateAtStart);
            Assert.Equal(1001, game.RoomAtStart);
            Assert.True(game.TutorialSongAtStart);
        }
    }
}

/*
 * Checks the values a shared fixture records while the game first starts: the save is written, the
 * first tutorial room plays with its song, and then the main menu opens with the menu song.
 */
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
        public void FirstStartWritesTheSaveOpensTheFirstTutorialThenTheMainMenu()
        {
            Assert.True(game.SaveWrittenAtStart);
            Assert.Equal(Menu.MenuState.closed, game.StateAtStart);
            Assert.Equal(1001, game.RoomAtStart);
            Assert.True(game.TutorialSongAtStart);
            Assert.Equal(Menu.MenuState.main, game.StateAfterTutorial);
            Assert.True(game.MenuSongAfterTutorial);
            // The save counts the one tutorial seen during this start.
            Assert.Equal(1, game.TutorialsDoneInSave);
        }
    }
}

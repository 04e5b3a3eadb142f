using Xunit;

namespace Tests
{
    public class TitleTests : Play
    {
        [Fact]
        public void TheGameStartsInTheTitleSceneAndRunsWithoutAnException()
        {
            Run("scene Title", "frames 300");
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<TitleMainWindow>());
            Assert.True(DataManager.Instance.MapToPuzzleData != null);
        }
    }
}

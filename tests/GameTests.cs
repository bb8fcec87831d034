using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameTests
{
    public GameTests()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Time.timeScale = 1;
    }

    [Fact]
    public void ProgressSurvivesASceneLoad()
    {
        SaveManager first = SaveManager.Instance;
        Assert.True(first.isLevelUnlocked(0));
        Assert.False(first.isLevelUnlocked(1));
        first.state.gold = 120;
        first.state.currentLevel = 1;
        first.UnlockLevel(1);
        first.Save();

        SceneManager.scenes["Game"] = () => { };
        SceneManager.LoadSceneAsync("Game");
        Engine.Frame();

        Assert.NotSame(first, SaveManager.Instance);
        Assert.Equal(120, SaveManager.Instance.state.gold);
        Assert.Equal(1, SaveManager.Instance.state.currentLevel);
        Assert.True(SaveManager.Instance.isLevelUnlocked(1));
    }
}

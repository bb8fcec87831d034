/*
 * Plays the game through Program's console commands and checks panels, texts, deer and the save.
 * The constructor points the save at a fresh temporary folder, resets timeScale and the ad
 * counter, and starts the Game scene. Each test therefore begins two frames in, on a first-run
 * save. Every accepted command then lets two frames (0.04 s) pass, and "wait S" adds round(S × 50)
 * frames more.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class GameTests
{
    GameManager gm => GameManager.Instance;
    int ads => GoogleMobileAdsManager.Instance.interstitials;

    public GameTests()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Time.timeScale = 1;
        GoogleMobileAdsManager.Instance.interstitials = 0;
        Program.Start();
    }

    void Play(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Command(command);
        }
    }

    [Fact]
    public void TheObjectiveAndSensitivityComeFromTheSave()
    {
        Assert.Equal(new[] { 0 }, SaveManager.Instance.state.unlockedLevels);
        SaveManager.Instance.state.currentLevel = 4;
        Play("sensitivity 0.7");
        // Start clears every object, SaveManager's included, so the next SaveManager reads
        // save.xml again. Level 4 and the 0.7 sensitivity come back only if they were written to
        // the file.
        Program.Start();
        Play("wait 1");
        Assert.True(gm.objectivePanel.activeSelf);
        Assert.Equal(new[] { "3", "3", "20" }, new[] { gm.o_DeerText.text, gm.o_bulletText.text, gm.timeText.text });
        Assert.Equal(0.7f, gm.sensitivitySlider.value);
    }

    [Fact]
    public void BeginRunsTheClockAndPauseFreezesIt()
    {
        Play("begin", "wait 3", "pause");
        Assert.Equal(new[] { "6", "0", "1", "1" }, new[] { gm.timeText.text, gm.goldText.text, gm.bulletText.text, gm.deerText.text });
        Vector3 position = Program.deer[0].transform.position;
        // The clock text and the deer's position both staying put over these frames show that the
        // pause stops them. After resume, 1.04 s takes the clock down by one.
        Play("wait 5");
        Assert.True(gm.pausePanel.activeSelf);
        Assert.Equal("6", gm.timeText.text);
        Assert.Equal(position, Program.deer[0].transform.position);
        Play("resume", "wait 1");
        Assert.Equal("5", gm.timeText.text);
    }

    [Theory]
    [InlineData("wait 10", "Time's Up")]
    [InlineData("shoot", "You Shot All Bullets")]
    public void ALevelFailsWithAnAd(string command, string reason)
    {
        // A bare "shoot" spends the level's only bullet and hits nothing. The failed panel comes
        // within the next second, not in the command's own two frames.
        Play("begin", command);
        Assert.Equal(reason, gm.gameOverReasonText.text);
        Assert.False(gm.levelFailedPanel.activeSelf);
        Play("wait 1");
        Assert.True(gm.levelFailedPanel.activeSelf);
        Assert.Equal(1, ads);
    }

    [Fact]
    public void TheLastDeerDownCompletesAndSavesTheLevel()
    {
        // After the kill, the unpaused commands give 0.04 + 0.04 + 2.04 = 2.12 s of frames before
        // the first check and 2.66 s before the second.
        Play("begin", "shoot 1", "pause", "wait 5", "resume", "wait 2");
        Assert.False(gm.levelCompletePanel.activeSelf);
        Play("wait 0.5");
        Assert.Equal("Reward: 50Gold", gm.o_yourGoldText.text);
        Assert.Equal("Total Gold: 50", gm.o_totalGoldText.text);
        Play("wait 0.5", "retry");
        Assert.Equal(1, ads);
        Assert.Equal(50, SaveManager.Instance.state.gold);
        Assert.True(SaveManager.Instance.isLevelUnlocked(1));
        // Retry builds a fresh scene whose gold counter starts at 0, while the 50 earned stays in
        // the save with level 1 unlocked.
        Assert.Equal("0", gm.goldText.text);
    }

    [Fact]
    public void RetryNextAndHomeLoadTheirScenes()
    {
        Play("begin", "shoot", "pause", "retry");
        Assert.Equal("1", gm.bulletText.text);
        Play("next");
        Assert.Equal(1, SaveManager.Instance.state.currentLevel);
        Assert.Equal("2", gm.o_DeerText.text);
        SaveManager.Instance.state.currentLevel = 9;
        Play("next");
        Assert.Equal(5, gm.deer);
        GameManager old = gm;
        // Called directly rather than by command, so no frame passes before the loading panel is
        // checked. The one Frame then runs the queued MainMenu load.
        old.OnHomeButton();
        Assert.True(old.loadingPanel.activeSelf);
        Engine.Frame();
        Assert.True(Program.mainMenu);
    }

    [Fact]
    public void AShotDeerDiesOnceAndIsGoneTwoSecondsLater()
    {
        EnemyHealth deer = Program.deer[0];
        // The second shot hits a deer that is already dead: gm.deer at 0 and gold at 50 show the
        // death counted once.
        Play("shoot 1", "shoot 1", "wait 1.8");
        Assert.Equal(0, gm.deer);
        Assert.Equal(50, gm.gold);
        Assert.False(deer == null);
        // The deer still exists 0.04 + 0.04 + 1.84 = 1.92 s after the first shot and is destroyed
        // by 2.26 s.
        Play("wait 0.3");
        Assert.True(deer == null);
    }

    [Fact]
    public void ADeerWalksItsWaypointsInTurnAndRunsWhenAlert()
    {
        EnemyMovement deer = Program.deer[0].GetComponent<EnemyMovement>();
        Animation animation = deer.GetComponent<Animation>();
        void At(float x, float z)
        {
            Assert.Equal(x, deer.transform.position.x, 0.01f);
            Assert.Equal(z, deer.transform.position.z, 0.01f);
        }
        // Deer 1 walks because its index is even. Its first two legs, from (0, 0) to (3, 4) and on
        // to (6, 0), are 5 units each, which takes 2.5 s at movementSpeed 2.
        Play("wait 1");
        Assert.Equal("Walk", animation.playing);
        Play("wait 2");
        At(3, 4);
        Assert.Equal("Idle", animation.playing);
        Play("wait 4.5");
        At(6, 0);
        Play("wait 10.5");
        // Back at (3, 4): after the third waypoint the deer comes round to the first again.
        At(3, 4);
        Play("alert", "wait 0.5");
        Assert.Equal("Run", animation.playing);
        Assert.True(deer.transform.position.z < 0);
        // Damaged directly, with no frame passing. The 100 damage equals startingHealth, and
        // afterwards the deer stays where it is.
        Program.deer[0].TakeDamage(100);
        Vector3 position = deer.transform.position;
        Play("wait 1");
        Assert.Equal(position, deer.transform.position);
        Assert.Equal("Die", animation.playing);
    }
}

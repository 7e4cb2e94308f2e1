/*
 * Drives the game end to end through the host: Program.Start opens the first scene, Program.Run
 * executes one text command (wait, click, tap, down, up, key, message) and Engine.Step advances a
 * single frame. The helpers build on each other: Menu starts the host and waits past the splash,
 * Play then picks the first song and a mode, and Lose and AutoPlay tap tiles picked by their image
 * alpha. PlayerPrefs, the random generator and Console output are global, which is why parallel
 * test runs are turned off and each test resets them first.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs the game through the host: its scenes, its frames and its commands.
public class GameTests
{
    const string Score = "Canvas/UI/Score", Over = "Canvas/UI/GameOver", FirstSong = "click Menu/SongPanel/Songs/SongButton(Clone) LoadGameScene";

    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts with no saved scores, mode
    /// or GDPR choice, and with seed 7, which makes tile layouts and bomb rows repeat from run to
    /// run.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(7);
    }

    // Runs host commands and returns what they printed.
    static string Run(params string[] commands)
    {
        // Each call gets a fresh writer, so the returned text holds only what these commands
        // printed.
        var output = new StringWriter();
        Console.SetOut(output);
        foreach (var command in commands) Program.Run(command);
        return output.ToString();
    }

    static GameObject Find(string path) => Program.Find(path);

    static string Text(string path) => Find(path).GetComponent<Text>().text;

    /// <summary>
    /// Returns the first of tile0 to tile3 whose alpha equals the given value: black tiles are
    /// opaque (1) and white tiles are transparent (0). First throws if no tile in the row matches.
    /// </summary>
    static string Tile(string row, float alpha) =>
        Enumerable.Range(0, 4).Select(i => $"Canvas/Game/{row}/tile{i}").First(p => Find(p).GetComponent<Image>().color.a == alpha);

    static string Black(string row) => Tile(row, 1);

    static string White(string row) => Tile(row, 0);

    /// <summary>
    /// The 2.1 second wait gets past the splash, which asks for the StartApp splash between 1.9 and
    /// 2.1 seconds. The returned output includes the push token log.
    /// </summary>
    static string Menu()
    {
        Program.Start(null);
        return Run("wait 2.1");
    }

    /// <summary>
    /// The Classic button is always clicked, and the mode number is passed as its argument. As
    /// these tests use them, 0 is classic, 1 is arcade with a time bar and 2 is bombs. The 0.1
    /// second wait lets GameScene load.
    /// </summary>
    static void Play(int mode)
    {
        Menu();
        Run(FirstSong, "click Menu/ModePanel/Classic ModeButtonPressed " + mode, "wait 0.1");
    }

    // Taps the black tiles of the first rows for that score, then a white tile, and waits for the game-over screen.
    static string Lose(int score) =>
        Run(Enumerable.Range(0, score).Select(r => "tap " + Black("row" + r)).Append("tap " + White("row" + score)).Append("wait 1.1").ToArray());

    // Each frame, taps the black tile of the touchable row once it is on the screen.
    static void AutoPlay(float seconds)
    {
        // For example, AutoPlay(15) runs 900 frames of 1/60 second each. A row is tapped once it
        // is touchable and its y position minus its length times 75 is below 300.
        for (var frames = seconds * 60; frames > 0; frames--)
        {
            var row = Find("Canvas/Game").GetComponentsInChildren<TilesRow>().FirstOrDefault(r => r.IsTouchable() && r.transform.localPosition.y - r.GetLength() * 75 < 300);
            if (row != null) Run("tap " + Black(row.name));
            Engine.Step(1 / 60f);
        }
    }

    [Fact]
    public void SplashOpensMainMenuAndAsksForTheStartAppSplash()
    {
        Program.Start(null);
        Assert.DoesNotContain("StartApp splash shown", Run("wait 1.9"));
        Assert.Contains("StartApp splash shown", Run("wait 0.2"));
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void MainMenuListsSongsAndTotalScoreAndEscapeGoesBackThenQuits()
    {
        PlayerPrefs.SetInt("totalScore", 17);
        Menu();
        Assert.Equal("Fur Elise", Text("Menu/SongPanel/Songs/SongButton(Clone)/Title"));
        // A "[1]" suffix selects the second clone of the same name.
        Assert.Equal("Canon in D", Text("Menu/SongPanel/Songs/SongButton(Clone)[1]/Title"));
        Assert.Equal("17", Text("Menu/SongPanel/TotalScore"));
        Run(FirstSong);
        Assert.True(Find("Menu/ModePanel").activeSelf);
        Assert.False(Find("Menu/SongPanel").activeSelf);
        Run("key Escape");
        Assert.True(Find("Menu/SongPanel").activeSelf);
        Assert.False(Find("Menu/ModePanel").activeSelf);
        // Escape goes back from the mode panel to the song panel, and a second Escape on the song
        // panel quits.
        Assert.False(Engine.quit);
        Run("key Escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void ModeButtonStoresTheModeAndOpensGameSceneWithTitleAndBest()
    {
        // The key matches the second song (index 1) in mode 2, which the Best label of that game
        // then shows.
        PlayerPrefs.SetInt("song1m2", 9);
        Menu();
        Run("click Menu/SongPanel/Songs/SongButton(Clone)[1] LoadGameScene", "click Menu/ModePanel/Bombs ModeButtonPressed 2", "wait 0.1");
        Assert.Equal(2, PlayerPrefs.GetInt("mode", 0));
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal("Canon in D", Text("Canvas/UI/Title"));
        Assert.Equal("Best: 9", Text("Canvas/UI/Best"));
    }

    [Fact]
    public void ClassicTilesScoreInTurnAndAWhiteTileEndsTheGame()
    {
        Play(0);
        Run("tap " + Black("row0"));
        Assert.True(Find("FurElise(Clone)").GetComponent<AudioSource>().isPlaying);
        Assert.False(Find("Canvas/UI/BottomPanel").activeSelf);
        // Row2 tapped out of turn neither scores nor ends the game, so the score stays at 1 from
        // row0. Tapping row1 and then row2 in order brings it to 3.
        Run("tap " + Black("row2"));
        Assert.Equal("1", Text(Score));
        Run("tap " + Black("row1"), "tap " + Black("row2"));
        Assert.Equal("3", Text(Score));
        Run("tap " + White("row3"), "wait 1.1");
        Assert.Equal("Fail", Find(White("row3")).GetComponent<Animation>().lastPlayed);
        Assert.False(Find("FurElise(Clone)").GetComponent<AudioSource>().isPlaying);
        Assert.Equal("3", Text(Over + "/Score"));
    }

    [Fact]
    public void MissedTileBringsTheRowsBackUpAndEndsTheGame()
    {
        Play(0);
        Run("tap " + Black("row0"), "wait 1.5");
        // The last argument is decimal precision, so y must round to -225.0.
        Assert.Equal(-225, Find("Canvas/Game/row1").transform.localPosition.y, 1);
        Assert.Equal("Fail", Find(Black("row1")).GetComponent<Animation>().lastPlayed);
        Assert.False(Find("FurElise(Clone)").GetComponent<AudioSource>().isPlaying);
        Assert.False(Find(Over).activeSelf);
        // The game-over panel shows only about a second after the failed tile.
        Run("wait 1");
        Assert.True(Find(Over).activeSelf);
        Assert.Equal("1", Text(Over + "/Score"));
    }

    [Fact]
    public void LongTileHeldAsItPassesGivesItsLength()
    {
        Play(0);
        Run("tap " + Black("row0"), "tap " + Black("row1"), "tap " + Black("row2"), "tap " + Black("row3"), "wait 0.6", "tap " + Black("row4"), "wait 0.6", "tap " + Black("row5"));
        Assert.Equal("6", Text(Score));
        var tile = Black("row6");
        // Holding the long tile for 0.6 seconds raises the score from 6 to 8.
        Run("down " + tile, "wait 0.6", "up " + tile);
        Assert.Equal("8", Text(Score));
        Assert.Equal("Complete", Find(tile).GetComponent<Animation>().lastPlayed);
        Assert.False(Find(tile + "/Ring").GetComponent<Image>().enabled);
    }

    [Fact]
    public void ArcadeTimeBarRunsDownAndTheGameEndsAfterThirtySeconds()
    {
        Play(1);
        AutoPlay(15);
        // Halfway through the 30 seconds, the bar is expected at a fill of 0.5, rounded to one
        // decimal.
        Assert.Equal(0.5, Find("Canvas/UI/TimeBar/Bar").GetComponent<Image>().fillAmount, 1);
        Assert.False(Find(Over).activeSelf);
        AutoPlay(15.1f);
        Run("wait 1.1");
        Assert.True(Find(Over).activeSelf);
        Assert.False(Find("Canvas/UI/TimeBar").activeSelf);
    }

    [Fact]
    public void BombRowsAreSkippedAndATapOnABombEndsTheGame()
    {
        Play(2);
        AutoPlay(10);
        Assert.False(Find(Over).activeSelf);
        var bomb = Find("Canvas/Game").GetComponentsInChildren<TilesRow>().First(r => r.bombRow);
        Run("tap " + Black(bomb.name), "wait 1.1");
        Assert.True(Find(Over).activeSelf);
    }

    [Fact]
    public void GameOverSavesBestAndTotalScoresReplaysAndGoesHome()
    {
        // The total rises only by how much a new best beats the old one. Here the best is 2 and
        // the player loses at 3, so the total goes from 10 to 11. The next loss at 1 does not beat
        // 3, so it stays at 11. The interstitial is shown first on the third game over.
        PlayerPrefs.SetInt("song0m0", 2);
        PlayerPrefs.SetInt("totalScore", 10);
        Play(0);
        Assert.DoesNotContain("Interstitial shown", Lose(3));
        Assert.Equal("Best: 3", Text(Over + "/Best"));
        Assert.Equal(11, PlayerPrefs.GetInt("totalScore", 0));
        Run("click Canvas/UI/GameOver/Replay OnReplayBtn", "wait 0.1");
        Assert.Equal("Best: 3", Text("Canvas/UI/Best"));
        Assert.DoesNotContain("Interstitial shown", Lose(1));
        Assert.Equal(3, PlayerPrefs.GetInt("song0m0", 0));
        Assert.Equal(11, PlayerPrefs.GetInt("totalScore", 0));
        Run("click Canvas/UI/GameOver/Replay OnReplayBtn", "wait 0.1");
        Assert.Contains("Interstitial shown", Lose(1));
        Run("click Canvas/UI/GameOver/Home OnHomeBtn", "wait 0.1");
        Assert.Equal("11", Text("Menu/SongPanel/TotalScore"));
    }

    [Fact]
    public void ShareIntentCarriesTheTotalScore()
    {
        PlayerPrefs.SetInt("totalScore", 40);
        Play(0);
        Lose(2);
        // No best is stored for song0m0, so losing at 2 adds 2 to 40, giving the 42 in the share
        // text.
        Assert.Contains("putExtra(android.content.Intent.EXTRA_TEXT, My total score is 42!Can you beat it?)", Run("click Canvas/UI/GameOver/Share OnShareBtn"));
    }

    [Fact]
    public void GdprPopupIsHiddenAfterAgreeWhenMainMenuOpensAgain()
    {
        Menu();
        Run("click GDPR/Agree Agree");
        // Agree does not hide the popup right away. It is hidden the next time the main menu
        // opens.
        Assert.True(Find("GDPR").activeSelf);
        Menu();
        Assert.False(Find("GDPR").activeSelf);
    }

    [Fact]
    public void PushTokenAndMessageAreLogged()
    {
        Assert.Matches("Received Registration Token: [0-9a-f]{32}", Menu());
        Assert.Contains("Received a new message from: news", Run("message news"));
    }

    [Fact]
    public void MenuBackgroundRotatesScalesAndFadesAndGetsARandomImage()
    {
        Menu();
        var shape = Find("Background/Shape0").transform;
        var (angle, scale, alpha) = (shape.eulerAngles.z, shape.localScale.x, shape.GetComponent<Image>().color.a);
        Run("wait 2");
        Assert.NotEqual(angle, shape.eulerAngles.z);
        Assert.True(shape.localScale.x > scale);
        Assert.True(shape.GetComponent<Image>().color.a < alpha);
        Assert.StartsWith("Background", Find("Background/RandomImage").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void TestModePlaysTheScenesSongPastTheFirstTap()
    {
        // Starting with a song name opens the game scene with that song directly, skipping the
        // splash and menu.
        Program.Start("Canon");
        Run("wait 0.1");
        Run("tap " + Black("row0"), "wait 0.5");
        Assert.True(Find("Canon(Clone)").GetComponent<AudioSource>().isPlaying);
        Assert.False(Find(Over).activeSelf);
        Assert.Equal("1", Text(Score));
    }
}

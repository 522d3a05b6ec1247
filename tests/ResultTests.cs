/*
 * Checks GameResultManager's descriptions and bad-ending rule directly. Then it checks how
 * LevelResultTracker handles a second result, a Space pressed before the display time ends and the
 * next scene name set on it.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ResultTests
{
    [Fact]
    public void DescriptionsAndBadEndingFollowTheRecordedResults()
    {
        // Calls Host.Reset directly, because this test does not go through Game.Load.
        Host.Reset();
        GameResultManager.ResetResults();
        GameResultManager.AddWin();
        GameResultManager.AddWin();
        GameResultManager.AddLoss();
        Assert.Equal("ХОРОШО! Два успеха и одна неудача.", GameResultManager.GetResultDescription());
        Assert.False(GameResultManager.ShouldShowBadEnding());

        GameResultManager.ResetResults();
        GameResultManager.AddLoss();
        GameResultManager.AddLoss();
        Assert.True(GameResultManager.ShouldShowBadEnding());
        // With only two results the description is a plain count. A third result turns it into the
        // phrase for one win and two losses.
        Assert.Equal("Результат: 0 побед, 2 поражений", GameResultManager.GetResultDescription());
        GameResultManager.AddWin();
        Assert.Equal("НЕПЛОХО! Один успех и две неудачи.", GameResultManager.GetResultDescription());

        GameResultManager.ResetResults();
        GameResultManager.AddLoss();
        GameResultManager.AddLoss();
        GameResultManager.AddLoss();
        Assert.Equal("ВСЕ ПЛОХО! Все три уровня провалены.", GameResultManager.GetResultDescription());

        GameResultManager.ResetResults();
        GameResultManager.AddWin();
        GameResultManager.AddWin();
        GameResultManager.AddWin();
        Assert.Equal("ИДЕАЛЬНО! Все три уровня пройдены успешно!", GameResultManager.GetResultDescription());
    }

    [Fact]
    public void SpaceMovesOnBeforeTheDisplayTimeAndASecondResultIsIgnored()
    {
        Game.Load("Level11");
        Host.Run(2.1f);
        Game.Click("Digit1");
        Game.Click("Digit0");
        Game.Click("Digit3");
        // A loss reported after the win is ignored: no loss is counted and no LoseMessage appears.
        Object.FindObjectOfType<LevelResultTracker>().PlayerLost();
        Assert.Equal(0, Game.Losses);
        Assert.Null(GameObject.Find("LoseMessage"));
        // Space moves on to Level2 within 2.1 s, well before the 7.5 s wait used in PhoneTests.
        Game.Key(KeyCode.Space);
        Host.Run(2.1f);
        Assert.Equal("Level2", Game.Scene);
    }

    [Fact]
    public void NextSceneNameSetInTheInspectorIsLoaded()
    {
        Game.Load("Level22");
        Host.Frame();
        Object.FindObjectOfType<LevelResultTracker>().nextSceneName = "FinalScene";
        Game.Answer("Даша");
        Game.Answer("Кактусы");
        Game.Answer("На свалку");
        // Allows 3.1 s for the round to end, plus 7.1 s of display before the named scene loads.
        Host.Run(3.1f + 7.1f);
        Assert.Equal("FinalScene", Game.Scene);
    }

    [Fact]
    public void UnknownSceneNameStaysPut()
    {
        Game.Load("Level11");
        Host.Frame();
        // A name that no scene is registered under leaves Level11 loaded, with its digit buttons
        // still there.
        Object.FindObjectOfType<LevelResultTracker>().nextSceneName = "Level4";
        Object.FindObjectOfType<LevelResultTracker>().PlayerWon();
        Host.Run(7.1f);
        Assert.Equal("Level11", Game.Scene);
        Assert.NotNull(GameObject.Find("Digit1"));
    }
}

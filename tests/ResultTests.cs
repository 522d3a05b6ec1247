using UnityEngine;
using Xunit;

// The engine is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ResultTests
{
    [Fact]
    public void DescriptionsAndBadEndingFollowTheRecordedResults()
    {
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
        Assert.Equal("Результат: 0 побед, 2 поражений", GameResultManager.GetResultDescription());
        GameResultManager.AddWin();
        Assert.Equal("НЕПЛОХО! Один успех и две неудачи.", GameResultManager.GetResultDescription());
    }
}

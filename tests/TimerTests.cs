/*
 * Checks the Timer in the Main scene through Host: the countdown texts, when play opens, the round
 * clock, and at time-up the winner, the restart panel and a restart on Start.
 */
using Xunit;

public class TimerTests
{
    [Fact]
    public void CountdownThenRoundClock()
    {
        Host host = new Host("Main");
        Timer timer = host.timer;
        host.Step("0.5 - -");
        Assert.Equal("3", timer.timeText.text);
        host.Step("2 - -");
        Assert.Equal("1", timer.timeText.text);
        host.Step("1.4 - -");
        // At 3.9 s the text reads GO while both players, their QTE panels and their animators are
        // still off; all of them switch on at 4.0 s.
        Assert.Equal("GO", timer.timeText.text);
        Assert.False(timer.controller1.canPlay || timer.controller2.canPlay);
        Assert.False(timer.qtePanelJ1.activeSelf || timer.qtePanelJ2.activeSelf);
        Assert.False(timer.headAnimator1.enabled || timer.bodyAnimator2.enabled);
        host.Step("0.1 - -");
        Assert.True(timer.controller1.canPlay && timer.controller2.canPlay);
        Assert.True(timer.qtePanelJ1.activeSelf && timer.qtePanelJ2.activeSelf);
        Assert.True(timer.headAnimator1.enabled && timer.bodyAnimator2.enabled);
        host.Step("0.5 - -");
        // The round clock reads 89 at 4.5 s and 88 at 5.5 s.
        Assert.Equal("89", timer.timeText.text);
        host.Step("1 - -");
        Assert.Equal("88", timer.timeText.text);
    }

    /// <summary>
    /// Rows: a higher score wins, equal scores go to the higher sub-score, and a full tie goes to
    /// player 2.
    /// </summary>
    [Theory]
    [InlineData(2, 0, 1, 2, true)]
    [InlineData(1, 2, 1, 1, true)]
    [InlineData(1, 1, 1, 1, false)]
    public void TimeUpShowsTheWinnerThenStartRestarts(int score1, int sub1, int score2, int sub2, bool p1Wins)
    {
        Host host = new Host("Main");
        Timer timer = host.timer;
        host.Step("4 - -");
        timer.controller1.score = score1;
        timer.controller1.localScore = sub1;
        timer.controller2.score = score2;
        timer.controller2.localScore = sub2;
        timer.controller1.difficulty = 3;
        // 4 + 89.9 = 93.9 s, just before the round ends at 94 s.
        host.Step("89.9 - -");
        Assert.False(timer.hansWins.activeSelf || timer.augustusWins.activeSelf);
        host.Step("0.1 - -");
        Assert.Equal("0", timer.timeText.text);
        Assert.False(timer.controller1.canPlay || timer.qtePanelJ2.activeSelf);
        Assert.Equal(p1Wins, timer.hansWins.activeSelf);
        Assert.Equal(p1Wins, timer.scheisse2.activeSelf);
        Assert.Equal(!p1Wins, timer.augustusWins.activeSelf);
        Assert.Equal(!p1Wins, timer.scheisse1.activeSelf);
        // The restart panel appears between 1.9 and 2.1 s after time-up.
        host.Step("1.9 - -");
        Assert.False(timer.restartPanel.activeSelf);
        host.Step("0.2 - -");
        Assert.True(timer.restartPanel.activeSelf);
        // Start on pad 2 restarts: the panels are hidden, all scores return to zero, and
        // difficulty goes back to 1 from 3.
        host.Step("0.1 - start");
        Assert.False(timer.restartPanel.activeSelf || timer.hansWins.activeSelf || timer.augustusWins.activeSelf);
        Assert.Equal(0, timer.controller1.score + timer.controller1.localScore + timer.controller2.score + timer.controller2.localScore);
        Assert.Equal(1, timer.controller1.difficulty);
        // 0.4 s into the new countdown the text reads 3 again.
        host.Step("0.4 - -");
        Assert.Equal("3", timer.timeText.text);
    }
}

/*
 * Drives the Main scene through Host and checks a player's quick-time logic. A combination of the
 * set length is shown as labels and button objects; holding it shows gut and the pressed look, and
 * releasing counts the hit. An extra input fails with scheisse and rumble on that player's own
 * pad. Nothing is judged during the countdown, and three hits make a point.
 */
using System.Linq;
using Xunit;

public class ControllerTests
{
    /// <summary>
    /// Same order as the first nine Host.inputs, so an objective index names both its label and its
    /// pad word.
    /// </summary>
    private static readonly string[] labels = { "A", "B", "X", "Y", "LB", "RB", "LT", "RT", "PadUP" };

    /// <summary>
    /// Starts a match and runs the countdown with the first player at that difficulty.
    /// </summary>
    private static Controller play(Host host, int difficulty)
    {
        // Set before the countdown ends, so it decides the length of the first combination;
        // difficulty 5 gives five inputs.
        host.timer.controller1.difficulty = difficulty;
        // Four seconds is 240 frames, the whole countdown, so play is open when this returns.
        host.Step("4 - -");
        return host.timer.controller1;
    }

    [Fact]
    public void HoldingTheCombinationThenReleasingCountsAHit()
    {
        Host host = new Host("Main");
        Controller player = play(host, 5);
        int[] objectives = player.objectives;
        Assert.Equal(5, objectives.Length);
        // Distinct and ascending, which also fixes the order of the labels in qteText.
        Assert.Equal(objectives.Distinct().OrderBy(i => i), objectives);
        Assert.Equal(string.Join(" + ", objectives.Select(i => labels[i])), player.qteText.text);
        for(int i = 0; i < 9; i++)
        {
            Assert.Equal(objectives.Contains(i), player.button[i].gameObject.activeSelf);
        }
        host.Step("0.1 " + Host.Names(objectives) + " -");
        Assert.True(player.gut.activeSelf);
        Assert.True(player.button[objectives[0]].pressed);
        Assert.Equal(0, player.localScore);
        // Releasing everything counts the hit and replaces the combination with a new array.
        host.Step("0.1 - -");
        Assert.Equal("1", player.subScoreText.text);
        Assert.False(player.button[objectives[0]].pressed);
        Assert.True(player.gut.activeSelf && player.animatorHead.GetBool("success"));
        Assert.NotSame(objectives, player.objectives);
    }

    [Fact]
    public void AnExtraInputFailsAndRumblesTheOwnPad()
    {
        Host host = new Host("Main");
        host.Step("4 - -");
        Controller player = host.timer.controller2;
        // The first input other than the first objective, pressed on top of the whole combination.
        int extra = Enumerable.Range(0, 9).First(i => i != player.objectives[0]);
        host.Step("0.1 - " + Host.Names(player.objectives) + "+" + Host.inputs[extra].name);
        Assert.True(player.scheisse.activeSelf);
        Assert.False(player.gut.activeSelf);
        Assert.True(XInput.Rumbling(1));
        Assert.False(XInput.Rumbling(0));
        Assert.True(player.animatorBody.GetBool("failure"));
        // After 0.6 s the failure has still added nothing.
        host.Step("0.6 - -");
        Assert.Equal(0, player.localScore);
    }

    [Fact]
    public void NothingIsJudgedBeforeTheCountdownEnds()
    {
        Host host = new Host("Main");
        host.Step("1 - -");
        Controller player = host.timer.controller1;
        // Still inside the countdown, so the held combination, the release and the wrong inputs
        // all go unjudged.
        host.Step("0.5 " + Host.Names(player.objectives) + " -");
        Assert.False(player.gut.activeSelf);
        host.Step("0.5 - -");
        Assert.Equal(0, player.localScore);
        host.Step("0.5 a+b -");
        Assert.False(player.scheisse.activeSelf || XInput.Rumbling(0));
    }

    [Fact]
    public void ThreeHitsMakeAPointAndTheSecondPointRaisesDifficulty()
    {
        Host host = new Host("Main");
        Controller player = play(host, 1);
        for(int hit = 1; hit <= 6; hit++)
        {
            host.Step("0.1 " + Host.Names(player.objectives) + " -");
            // Each hit is 0.1 s held, then 0.4 s released; hit 4, for example, gives score 1,
            // sub-score 1 and only the second cheese image shown.
            host.Step("0.4 - -");
            // Difficulty rises only with the second point, at hit 6, and the next combination is
            // then two inputs long.
            Assert.Equal(hit < 6 ? 1 : 2, player.difficulty);
            Assert.Equal(hit / 3, player.score);
            Assert.Equal(hit % 3, player.localScore);
            Assert.Equal(hit % 3 == 0, player.uiSubScoreCheese1.gameObject.activeSelf);
            Assert.Equal(hit % 3 == 1, player.uiSubScoreCheese2.gameObject.activeSelf);
            Assert.Equal(hit % 3 == 2, player.uiSubScoreCheese3.gameObject.activeSelf);
        }
        Assert.Equal(2, player.objectives.Length);
    }
}

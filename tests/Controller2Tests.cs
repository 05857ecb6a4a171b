/*
 * Runs the Controller2 scene through Host with all input on pad 2. Its indicators must mirror what
 * is held, rumble must reach pad index 1 alone, and three hits must roll into a point. Each
 * combination must be 1 to 8 distinct inputs without A.
 */
using System.Linq;
using Xunit;

public class Controller2Tests
{
    [Fact]
    public void IndicatorsFollowThePadAndThreeHitsMakeAPoint()
    {
        Host host = new Host("Controller2");
        Controller2 player = host.controller2;
        host.Step("0.1 - a+lt+down+start");
        int[] shown = Enumerable.Range(0, 13).Where(i => player.fromach[i].gameObject.activeSelf).ToArray();
        // a, lt, down and start sit at indices 0, 6, 9 and 12 of Host.inputs.
        Assert.Equal(new[] { 0, 6, 9, 12 }, shown);
        Assert.True(XInput.Rumbling(1));
        Assert.False(XInput.Rumbling(0));
        host.Step("0.1 - -");
        for(int hit = 1; hit <= 3; hit++)
        {
            host.Step("0.1 - " + Host.Names(player.objectives));
            host.Step("0.1 - -");
            // On the third hit, 3 / 3 gives score 1 and 3 % 3 resets the sub-score to 0.
            Assert.Equal(hit / 3, player.score);
            Assert.Equal(hit % 3, player.localScore);
        }
    }

    [Fact]
    public void CombinationsAreOneToEightLongWithoutA()
    {
        Host host = new Host("Controller2");
        Controller2 player = host.controller2;
        for(int round = 0; round < 50; round++)
        {
            host.Step("0.1 - -");
            Assert.InRange(player.objectives.Length, 1, 8);
            Assert.Equal(player.objectives.Length, player.objectives.Distinct().Count());
            Assert.DoesNotContain(0, player.objectives);
            host.Step("0.1 - a");
        }
    }
}

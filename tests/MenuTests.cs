/*
 * Checks MenuHandler alone, without Host: each call is one frame with pad 0 set. Only a new press
 * of A or Start asks for Main, while LB, an A still held from the last frame, or nothing held ask
 * for no scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MenuTests
{
    private static string pressThenUpdate(GameObject menu, params XInput.Button[] buttons)
    {
        // Cleared first so a null result means this frame asked for no scene.
        SceneManager.sceneToLoad = null;
        XInput.SetPad(0, buttons, new XInput.Trigger[0], XInput.Direction.none);
        menu.SendMessage("Update");
        // Ends the frame so the next call sees these buttons as already held.
        XInput.NextFrame();
        return SceneManager.sceneToLoad;
    }

    [Fact]
    public void ANewPressOfAOrStartOpensMain()
    {
        XInput.Reset();
        GameObject menu = new GameObject();
        menu.AddComponent<MenuHandler>();
        Assert.Null(pressThenUpdate(menu, XInput.Button.lb));
        Assert.Equal("Main", pressThenUpdate(menu, XInput.Button.a));
        Assert.Null(pressThenUpdate(menu, XInput.Button.a));
        Assert.Null(pressThenUpdate(menu));
        Assert.Equal("Main", pressThenUpdate(menu, XInput.Button.start));
    }
}

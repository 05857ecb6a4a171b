// Stand-in for the Xbox pads, a device: it is not rebuilt. The host sets each pad's held
// buttons, triggers and D-pad and marks each new frame; the game reads them through the members
// that src/ calls.
using System.Collections.Generic;
using UnityEngine;

public static class XInput
{
    public enum Button
    {
        a,
        b,
        x,
        y,
        lb,
        rb,
        start
    }

    public enum Trigger
    {
        LT,
        RT
    }

    public enum Direction
    {
        none,
        dUp,
        dDown,
        dLeft,
        dRight
    }

    private const int padCount = 4;
    private static HashSet<Button>[] held = new HashSet<Button>[padCount];
    private static HashSet<Button>[] heldBefore = new HashSet<Button>[padCount];
    private static HashSet<Trigger>[] triggers = new HashSet<Trigger>[padCount];
    private static Direction[] directions = new Direction[padCount];
    private static float[] rumbleEnd = new float[padCount];

    static XInput()
    {
        Reset();
    }

    /// <summary>
    /// Releases everything on every pad and stops all rumble.
    /// </summary>
    public static void Reset()
    {
        for(int pad = 0; pad < padCount; pad++)
        {
            held[pad] = new HashSet<Button>();
            heldBefore[pad] = new HashSet<Button>();
            triggers[pad] = new HashSet<Trigger>();
            directions[pad] = Direction.none;
            rumbleEnd[pad] = float.MinValue;
        }
    }

    /// <summary>
    /// What the host's player holds on that pad from now on.
    /// </summary>
    public static void SetPad(int pad, IEnumerable<Button> buttons, IEnumerable<Trigger> heldTriggers, Direction direction)
    {
        held[pad] = new HashSet<Button>(buttons);
        triggers[pad] = new HashSet<Trigger>(heldTriggers);
        directions[pad] = direction;
    }

    /// <summary>
    /// Ends the frame: what is held now is no longer a new press.
    /// </summary>
    public static void NextFrame()
    {
        for(int pad = 0; pad < padCount; pad++)
        {
            heldBefore[pad] = new HashSet<Button>(held[pad]);
        }
    }

    public static bool ButtonHold(Button button, int pad)
    {
        return held[pad].Contains(button);
    }

    /// <summary>
    /// True only on the frame the button goes down.
    /// </summary>
    public static bool ButtonPressed(Button button, int pad = 0)
    {
        return held[pad].Contains(button) && !heldBefore[pad].Contains(button);
    }

    public static bool TriggerHold(Trigger trigger, int pad)
    {
        return triggers[pad].Contains(trigger);
    }

    public static Direction GetDPadDirection(int pad)
    {
        return directions[pad];
    }

    /// <summary>
    /// Rumbles the pad for that many seconds of Time.time.
    /// </summary>
    public static void SetVibration(Trigger trigger, float power, float seconds, int pad)
    {
        rumbleEnd[pad] = Time.time + seconds;
    }

    public static bool Rumbling(int pad)
    {
        return Time.time < rumbleEnd[pad];
    }
}

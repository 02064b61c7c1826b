/*
 * Checks UI rules: how a TriggerCond matches a CurrentCond, the frame timing of Anim's slide in
 * and out, and the edge-based placement of HUD elements in a 1280x720 screen.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UiRuleTests
{
    [Fact]
    public void TriggerCondMatchesAnyListedStateAndTypeWithWildcards()
    {
        CurrentCond cond = new CurrentCond(UIState.PLAYING, "2E7D32");

        // With no states and no types listed, a TriggerCond matches any condition.
        Assert.True(new TriggerCond().Equals(cond));
        Assert.True(new TriggerCond(new List<UIState> { UIState.MENU, UIState.PLAYING }, new List<string> { "000000", "2E7D32" }).Equals(cond));
        // Listing ENUM_LENGTH matches any state, here PLAYING.
        Assert.True(new TriggerCond(new List<UIState> { UIState.ENUM_LENGTH }, new List<string> { "2E7D32" }).Equals(cond));
        // A "*" type does not help when the state is not listed.
        Assert.False(new TriggerCond(new List<UIState> { UIState.PAUSED }, new List<string> { "*" }).Equals(cond));
        Assert.False(new TriggerCond(new List<UIState> { UIState.PLAYING }, new List<string> { "000000" }).Equals(cond));
    }

    [Fact]
    public void AnimSlidesInAfterItsDelayHoldsThenSlidesOut()
    {
        Anim anim = new Anim { dir = Direction.RIGHT, delay = 0.1f };
        anim.Setup(5, new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0)));
        Assert.Equal(Vector2.right, anim.direction);
        Assert.True(anim.StateEquals(AnimState.IDLE));

        // 0.02 s a frame at speed 5: the delay takes one frame at each end, the slide ten
        Assert.Equal(1, anim.DoAnim(true));
        Assert.True(anim.StateEquals(AnimState.ACTING));
        float offset = 1;
        // Ten frames of 0.02 s at speed 5 make 1.0, one full pass along the curve from 1 to 0.
        for (int i = 0; i < 10; i++) offset = anim.DoAnim(true);
        Assert.Equal(0, offset, 3);
        // One more call past the end settles the state to ACTIVE.
        anim.DoAnim(true);
        Assert.True(anim.StateEquals(AnimState.ACTIVE));

        anim.DoAnim(false);
        Assert.True(anim.StateEquals(AnimState.DEACTING));
        // One delay frame plus ten slide frames bring the offset back to 1 and the state to IDLE.
        for (int i = 0; i < 11; i++) offset = anim.DoAnim(false);
        Assert.Equal(1, offset, 3);
        Assert.True(anim.StateEquals(AnimState.IDLE));
    }

    [Fact]
    public void ElementsArePlacedFromTheirWeightedEdge()
    {
        Play.Start("wait 70", "click 640 280", "wait 70");
        EventHandler ui = Object.FindObjectOfType<EventHandler>();

        Assert.Equal(new Vector2(10, 10), ui.FindElementWithID("STATUS ROCK").element.position);
        // 200x50 elements kept 10 from the right edge sit at 1280 - 200 - 10 = 1070.
        Assert.Equal(new Vector2(1280 - 200 - 10, 10), ui.FindElementWithID("PAUSE").element.position);
        Assert.Equal(new Vector2(1280 - 200 - 10, 720 - 50 - 10), ui.FindElementWithID("READY").element.position);
        Assert.Equal(new Vector2(640 - 60, 10), ui.FindElementWithID("WAVECOUNTER").element.position);
        // While the game plays, the pause menu's RELOAD sits 1280 to the right of its centred
        // place.
        Assert.Equal(new Vector2(640 - 100, 360 - 25 - 40), ui.FindElementWithID("PAUSED RELOAD").element.position + new Vector2(-1280, 0));
    }
}

/*
 * Checks the tween and receiver components frame by frame. The cases cover created move and scale
 * tweens, a CanvasGroup alpha tween in play, rewind, loop and ping-pong, receivers driven by a
 * Switch, and the PlaneFader's fades and callbacks. Each frame is 0.1 s, from the EngineTest
 * helper.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ReceiverTests : EngineTest
{
    [Fact]
    public void createdTweensReachTheirTargetOverTimeThenDestroyThemselves()
    {
        GameObject go = ui("message");
        RectTransform rect = (RectTransform)go.transform;
        // Scale starts at (0,0,1). Adding the target (1,1,0) ends at Vector3.one, and meanwhile x
        // can be seen partway between 0 and 1.
        go.transform.localScale = Vector3.forward;
        // The move adds its target to the start: from (0,0) it ends at (0,100).
        ReceiverRectMoveAdd move = ReceiverRectMoveAdd.create(go, new Hashtable { { "speed", 1f }, { "target", new Vector2(0, 100) } });
        ReceiverScaleAdd scale = ReceiverScaleAdd.create(go, new Hashtable { { "speed", 1f }, { "target", new Vector3(1, 1, 0) } });

        frames(6);
        Assert.True(rect.anchoredPosition.y > 0 && rect.anchoredPosition.y < 100);
        Assert.True(go.transform.localScale.x > 0 && go.transform.localScale.x < 1);

        frames(10);
        Assert.Equal(new Vector2(0, 100), rect.anchoredPosition);
        Assert.Equal(Vector3.one, go.transform.localScale);
        // The tweens destroyed themselves, and a destroyed component compares equal to null
        // through Unity's equality operator.
        Assert.True(move == null && scale == null);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void aTweenRewindsLoopsAndPingPongsAndSendsItsCompletionMessage()
    {
        GameObject go = new GameObject("panel");
        Probe probe = go.AddComponent<Probe>();
        ReceiverCanvasAlpha alpha = go.AddComponent<ReceiverCanvasAlpha>();
        CanvasGroup group = go.GetComponent<CanvasGroup>();
        group.alpha = 0f;
        alpha._speed = 5f;
        int completes = 0;
        alpha.onComplete.AddListener(() => completes++);

        // Records alpha 0 as the start, so play goes to 1 and rewind returns to 0.
        alpha.setStartValues();
        // On completion the message "done" is sent to go with the value "played", which Probe.done
        // records.
        alpha.play(go, "done", "played");
        frames(5);
        Assert.Equal(1f, group.alpha);
        Assert.Equal(new object[] { "played" }, probe.received);

        // A null entry in _onComplete does not stop the rewind from completing and reporting.
        alpha._onComplete = new Receiver[] { null, go.AddComponent<ReceiverShowHide>() };
        alpha.rewind(go, "done", "rewound");
        frames(5);
        Assert.Equal(0f, group.alpha);
        Assert.Equal(new object[] { "played", "rewound" }, probe.received);

        alpha._mode = ReceiverTween.Mode.Loop;
        alpha.play();
        frames(9);
        // Three or more completions in nine frames show that the loop restarts instead of
        // stopping.
        Assert.True(completes >= 3);
        Assert.True(alpha.isPlaying);

        alpha.stop();
        alpha._mode = ReceiverTween.Mode.PingPong;
        alpha.play();
        frames(6);
        // Sampled near the top; two frames later alpha is lower, so ping-pong turned back instead
        // of jumping to the start.
        float atTop = group.alpha;
        frames(2);
        Assert.True(group.alpha < atTop);
        Assert.True(alpha.isPlaying);
    }

    [Fact]
    public void theReceiversOfASwitchReactToIt()
    {
        Switch button = null;
        Image image = null;
        ReceiverCanvasAlpha fade = null;
        EngineHost.build(() =>
        {
            button = new GameObject("switch").AddComponent<Switch>();
            GameObject shown = ui("shown");
            image = shown.AddComponent<Image>();
            ReceiverShowHide showHide = shown.AddComponent<ReceiverShowHide>();
            showHide._switch = button;
            showHide._startVisible = false;
            fade = new GameObject("fade").AddComponent<ReceiverCanvasAlpha>();
            fade._switch = button;
            fade._speed = 5f;
            fade.GetComponent<CanvasGroup>().alpha = 0f;
        });
        frames(1);
        // _startVisible false hides the image from the first frame.
        Assert.False(image.enabled);

        button.switchOn();
        frames(5);
        Assert.True(image.enabled);
        Assert.Equal(1f, fade.GetComponent<CanvasGroup>().alpha);

        button.switchOff();
        frames(5);
        Assert.False(image.enabled);
        Assert.Equal(0f, fade.GetComponent<CanvasGroup>().alpha);

        // While its object is inactive, switching on does not enable the image.
        image.gameObject.SetActive(false);
        button.switchOn();
        Assert.False(image.enabled);
    }

    [Fact]
    public void planeFaderFadesInOutAndInOutThenCallsBack()
    {
        Image image = null;
        EngineHost.build(() =>
        {
            GameObject plane = ui("plane");
            image = plane.AddComponent<Image>();
            plane.AddComponent<PlaneFader>();
        });
        string calls = string.Empty;

        PlaneFader.instance.fadeIn(5f, Color.black, () => calls += "in ");
        frames(4);
        Assert.Equal(1f, image.color.a);
        Assert.Equal("in ", calls);

        PlaneFader.instance.fadeOut(5f, Color.black, () => calls += "out ");
        frames(4);
        Assert.Equal(0f, image.color.a);
        Assert.Equal("in out ", calls);

        // With true, the callback runs at the middle, once fully faded to white, and the fader
        // then fades back out. With false, the callback waits until after the fade out.
        PlaneFader.instance.fadeInOut(5f, Color.white, () => calls += "middle ", true);
        frames(4);
        Assert.Equal("in out middle ", calls);
        Assert.Equal(1f, image.color.r);
        frames(5);
        Assert.Equal(0f, image.color.a);

        PlaneFader.instance.fadeInOut(5f, Color.black, () => calls += "after", false);
        frames(4);
        Assert.Equal("in out middle ", calls);
        frames(5);
        Assert.Equal("in out middle after", calls);
        Assert.False(PlaneFader.instance.isPlaying());

        // After the world is cleared, PlaneFader.instance still yields a fader whose fade
        // completes and calls back.
        EngineHost.clear();
        PlaneFader.instance.fadeIn(5f, Color.black, () => calls = "created");
        frames(4);
        Assert.Equal("created", calls);
    }
}

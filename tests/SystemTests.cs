/*
 * Exercises several engine systems inside the EngineTest host. The tests cover the Delayer's
 * timed, input-gated and paused queue, the ObjectsPooler's reuse and growth, and whether
 * MessageCreator's built message matches its measurement. They also check that singletons return
 * their scene object even when read before Awake, and how MouseEvents turns a press and release
 * into click and upOn. Recorder and Pointer are small helpers that record calls in arrival order
 * so the assertions can compare sequences.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SystemTests : EngineTest
{
    /// <summary>
    /// Target for the Delayer, which invokes add by name with the queued arguments; calls keeps
    /// their order.
    /// </summary>
    public class Recorder
    {
        public List<string> calls = new List<string>();

        public void add(string call)
        {
            calls.Add(call);
        }
    }

    [Fact]
    public void theDelayerRunsItsQueueByTimeAndByInputPausesAndRestarts()
    {
        values().settings.delayBetweenActions = 0.5f;
        Recorder recorder = new Recorder();
        List<bool> waiting = new List<bool>();
        Delayer.instance.waiting += waiting.Add;
        frames(1);

        // Queue: a waits 0.5 s, b uses the default mode, c waits for input, and d waits 0.5 s
        // again.
        Delayer.instance.addMethodToWaitList(recorder, "add", new object[] { "a" }, Delayer.Mode.Time, 0.5f);
        Delayer.instance.addMethodToWaitList(recorder, "add", new object[] { "b" });
        Delayer.instance.addMethodToWaitList(recorder, "add", new object[] { "c" }, Delayer.Mode.Input);
        Delayer.instance.addMethodToWaitList(recorder, "add", new object[] { "d" }, Delayer.Mode.Time, 0.5f);
        frames(2);
        Assert.Equal(new[] { "a", "b" }, recorder.calls);
        // Reaching c, the input entry, raises waiting exactly once with true.
        Assert.Equal(new[] { true }, waiting);

        // Ten frames pass without running c, so input entries never time out.
        frames(10);
        Assert.Equal(2, recorder.calls.Count);
        // Releasing input runs c inside this call, before any frame passes.
        Delayer.instance.waitForInput(false);
        Assert.Equal(new[] { "a", "b", "c" }, recorder.calls);

        Delayer.instance.pause(true);
        frames(10);
        Assert.Equal(3, recorder.calls.Count);
        // While paused, d does not run. After restart it still needs more than three frames but at
        // most seven.
        Delayer.instance.restart();
        frames(3);
        Assert.Equal(3, recorder.calls.Count);
        frames(4);
        Assert.Equal(new[] { "a", "b", "c", "d" }, recorder.calls);
    }

    [Fact]
    public void theObjectsPoolerReusesThenRegeneratesItsObjects()
    {
        GameObject prefab = EngineHost.prefab(() => new GameObject("bubble"));
        // The Probe on the prefab counts how often the pool enables an object.
        prefab.AddComponent<Probe>();
        EngineHost.build(() =>
        {
            ObjectsPooler pooler = new GameObject("pooler").AddComponent<ObjectsPooler>();
            // The pool starts with two instances, so the first two instantiate calls take both.
            Scenes.setPools(pooler, new Pool { prefab = prefab, instancesNumber = 2 });
        });

        GameObject first = ObjectsPooler.instance.instantiate("bubble");
        GameObject second = ObjectsPooler.instance.instantiate("bubble");
        Assert.NotSame(first, second);
        Assert.True(first.activeSelf && first.transform.parent == null);
        Assert.Equal(1, first.GetComponent<Probe>().poolEnables);

        // Returning first deactivates it and parents it back under the pooler. The next request
        // hands that same object out again and counts a second enable.
        ObjectsPooler.instance.destroy(first);
        Assert.False(first.activeSelf);
        Assert.Same(ObjectsPooler.instance.transform, first.transform.parent);
        Assert.Same(first, ObjectsPooler.instance.instantiate("bubble"));
        Assert.Equal(2, first.GetComponent<Probe>().poolEnables);

        // With first and second both out, the pool is empty. Unity's clone naming
        // ("bubble(Clone)") shows the third object is newly created.
        GameObject third = ObjectsPooler.instance.instantiate("bubble");
        Assert.NotSame(first, third);
        Assert.NotSame(second, third);
        Assert.Equal("bubble(Clone)", third.name);
        // After regenerating and handing out third, exactly one object is left under the pooler.
        Assert.Equal(1, ObjectsPooler.instance.transform.childCount);
        // A name with no pool yields null.
        Assert.Null(ObjectsPooler.instance.instantiate("unknown"));
    }

    [Fact]
    public void messageCreatorBuildsAndMeasuresAMessageTheSameWay()
    {
        Sprite bubble = Sprite.Create(new Texture2D(40, 40), new Rect(0, 0, 40, 40), Vector2.zero);
        GameObject template = EngineHost.prefab(() =>
        {
            GameObject go = ui("message_template");
            go.AddComponent<FlowMessage>();
            ui("text", go.transform).AddComponent<ExtendedText>();
            return go;
        });
        MessageCreator creator = null;
        EngineHost.build(() =>
        {
            ObjectsPooler pooler = new GameObject("pooler").AddComponent<ObjectsPooler>();
            Scenes.setPools(pooler, new Pool { prefab = template, instancesNumber = 2 });
            creator = new GameObject("creator").AddComponent<MessageCreator>();
            // Only the Player01 style exists, with a left anchor, a bubble sprite and a spacing of
            // (5, 12).
            creator.tilesStyles = new[] { new TilesStyle { name = "Player01", anchor = TextUpdater.AnchorType.Left, sprite = bubble, spacing = new Vector2(5, 12) } };
        });
        string longText = "a message long enough to be wrapped over several lines of the bubble, since it goes on and on";

        Vector2 delta;
        TextUpdater.AnchorType anchor;
        RectTransform message = creator.createMessageOfType(null, "message_0", "Player01", longText, out delta, out anchor);
        // getInfo must measure the same text to the same delta and height that createMessageOfType
        // builds.
        MessageInfo info = creator.getInfo("Player01", longText);

        Assert.Equal("message_0", message.name);
        Assert.Equal(longText, message.GetComponentInChildren<Text>().text);
        Assert.Same(bubble, message.GetComponent<Image>().sprite);
        Assert.Equal(TextUpdater.AnchorType.Left, anchor);
        Assert.Equal(new Vector2(5, 12), delta);
        Assert.Equal(delta, info.delta);
        Assert.Equal(message.rect.height, info.ySize);
        // Text this long wraps, so the message width reaches creator.maxWidth.
        Assert.Equal(creator.maxWidth, message.rect.width);

        // An unknown style falls back to a Center anchor, a zero delta and no Image, and short
        // text gives a smaller rect.
        RectTransform plain = creator.createMessageOfType(null, "message_1", "unknown", "hi", out delta, out anchor);
        Assert.Equal(TextUpdater.AnchorType.Center, anchor);
        Assert.Equal(Vector2.zero, delta);
        Assert.Null(plain.GetComponent<Image>());
        Assert.True(plain.rect.height < message.rect.height && plain.rect.width < message.rect.width);
    }

    [Fact]
    public void aSingletonReadBeforeItsAwakeKeepsItsSceneObject()
    {
        // The host is cleared first so no earlier singleton instances remain.
        EngineHost.clear();
        GameObject time = null, sounds = null, portraits = null, chat = null;
        EngineHost.build(() =>
        {
            time = new GameObject("game_time");
            // Each instance is read straight after AddComponent, before the scene is built, and
            // must already be the new component.
            Assert.Same(time.AddComponent<GameTime>(), GameTime.instance);
            sounds = new GameObject("sounds");
            Assert.Same(sounds.AddComponent<SoundsManager>(), SoundsManager.instance);
            portraits = new GameObject("portraits");
            Assert.Same(portraits.AddComponent<PortraitsContainer>(), PortraitsContainer.instance);
            GameObject canvas = ui("canvas");
            canvas.AddComponent<Canvas>();
            chat = ui("chat", canvas.transform);
            ui("content", chat.transform);
            Assert.Same(chat.AddComponent<TextUpdater>(), TextUpdater.instance);
        });

        // After the build, the instances must still point to the same objects, so Awake does not
        // replace them.
        Assert.True(time != null && GameTime.instance.gameObject == time);
        Assert.True(portraits != null && PortraitsContainer.instance.gameObject == portraits);
        Assert.True(chat.GetComponent<TextUpdater>() != null && TextUpdater.instance.isEmpty());
        Assert.Same(sounds.GetComponent<SoundsManager>(), SoundsManager.instance);
        // The sounds singleton must be usable afterwards: playing the thunder clip must return a
        // non-null result.
        Assert.NotNull(SoundsManager.instance.playClip("thunder", 1f, false, true));
    }

    /// <summary>
    /// Records click and upOn in the order MouseEvents raises them.
    /// </summary>
    public class Pointer : MouseEvents
    {
        public List<string> events = new List<string>();

        protected override void event_click()
        {
            events.Add("click");
        }

        protected override void event_upOn()
        {
            events.Add("upOn");
        }
    }

    [Fact]
    public void aPressAndReleaseOnAnObjectIsAClickAndAnUpOnIt()
    {
        Pointer pointer = new GameObject("pointer").AddComponent<Pointer>();
        // Enter, down and up are sent in this order. One release over the object must yield click
        // then upOn.
        pointer.SendMessage("OnMouseEnter");
        pointer.SendMessage("OnMouseDown");
        pointer.SendMessage("OnMouseUp");
        Assert.Equal(new[] { "click", "upOn" }, pointer.events);
    }
}

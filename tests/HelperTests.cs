/*
 * Exercises the event queue, loading screen, fader, tweeners, rolling numbers, time pausing, the
 * UI level stack, background music volume, the vertical gradient and the animator state reset.
 * Most tests start from the menu or a new game and advance time with World "wait" steps before
 * checking state. The event test relies on delays, a block flag, removal by delegate and ordering
 * by a numeric argument. The tween test traces a scale from 1 to 2 over half a second under three
 * wrap modes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The UI helpers and managers the jobs draw with, run by the engine stand-in.</summary>
public class HelperTests
{
    [Fact]
    public void EventsPlayInOrderAfterTheirDelaysWhileOthersGoOn()
    {
        World.ToMenu();
        var log = new List<string>();
        var events = EventManager.instance;
        events.AriseEvent(GameEvent.Create(log, () => log.Add("late"), 0, 0.5f));
        events.AriseEvent(GameEvent.Create(log, () => log.Add("a"), 0, 0f, 0.2f));
        events.AriseEvent(GameEvent.Create(log, () => log.Add("b")));
        // The integer 3 reaches the one-argument delegate as its value, so this entry logs "v3".
        events.AriseEvent(GameEvent.Create(log, v => log.Add("v" + v), 3));
        World.Do("wait 0.1");
        // After 0.1 s only "a" has run: "late" still waits on its 0.5 s delay, and "b" has not yet
        // followed. By 0.4 s "b" and "v3" have run, and "late" comes last at 0.7 s even though it
        // was queued first.
        Assert.Equal(new[] { "a" }, log);
        World.Do("wait 0.3");
        Assert.Equal(new[] { "a", "b", "v3" }, log);
        World.Do("wait 0.3");
        Assert.Equal(new[] { "a", "b", "v3", "late" }, log);

        // While blockEvent is set, queued events stay pending, so the log keeps its four entries
        // through the 0.2 s wait.
        events.blockEvent = true;
        events.AriseEvent(GameEvent.Create(log, () => log.Add("c")));
        Commons.SimpleDelegate removed = () => log.Add("removed");
        events.AriseEvent(GameEvent.Create(log, removed));
        World.Do("wait 0.2");
        Assert.Equal(4, log.Count);
        // Removing by the same delegate instance drops that pending event, so only "c" runs once
        // the block is lifted.
        events.RemoveGameEvent(removed);
        events.blockEvent = false;
        World.Do("wait 0.2");
        Assert.Equal("c", log[4]);
        Assert.Equal(5, log.Count);

        events.AriseEvent(GameEvent.Create(log, () => log.Add("p2"), 2));
        events.AriseEvent(GameEvent.Create(log, () => log.Add("p1"), 1));
        events.AriseEvent(GameEvent.Create(log, () => log.Add("q1"), 1));
        events.AriseEvent(GameEvent.Create(log, () => log.Add("p0")));
        World.Do("wait 0.2");
        // The expected order is by the numeric argument, highest first, with the two 1s kept in
        // arrival order and the event without a number last.
        Assert.Equal(new[] { "p2", "p1", "q1", "p0" }, log.GetRange(5, log.Count - 5));
    }

    [Fact]
    public void LoadingLastsItsMinimumDurationThenFinishesAndCloses()
    {
        World.ToMenu();
        bool finished = false;
        UIManager.instance.OpenStartLoading(() => finished = true);
        World.Do("wait 0.7");
        // At 0.7 s the callback has not fired and the loading text is still up; by 1.2 s it has
        // fired and the panel is gone. The minimum duration therefore falls between those two
        // times.
        Assert.False(finished);
        Assert.Contains("Loading: Loading...", World.Screen);
        World.Do("wait 0.5");
        Assert.True(finished);
        Assert.DoesNotContain("Loading", World.Screen);
    }

    [Fact]
    public void TheFaderCallsOnFadeInThenFadesOut()
    {
        World.NewGame();
        var fader = StageManager.instance.fader;
        int calls = 0;
        fader.onFadeIn = () => calls++;
        fader.Open();
        World.Do("wait 0.3");
        // onFadeIn fires once, somewhere between 0.3 s and 0.8 s, while the fader is still open.
        // The fader then closes within the next second without calling it again.
        Assert.Equal(0, calls);
        World.Do("wait 0.5");
        Assert.Equal(1, calls);
        Assert.True(fader.isOpened);
        World.Do("wait 1");
        Assert.False(fader.isOpened);
        Assert.Equal(1, calls);
    }

    [Fact]
    public void TweenersPlayOnceLoopAndPingPong()
    {
        World.ToMenu();
        var scales = new List<UITweenScale>();
        int[] finishes = new int[3];
        WrapMode[] modes = { WrapMode.Once, WrapMode.Loop, WrapMode.PingPong };
        for (int i = 0; i < 3; i++)
        {
            var tween = new GameObject("Tween" + i).AddComponent<UITweenScale>();
            tween.tweenTransform = tween.transform;
            tween.from = Vector3.one;
            tween.to = Vector3.one * 2;
            tween.duration = 0.5f;
            tween.mode = modes[i];
            // The copy gives each closure its own index. The loop variable is shared across
            // iterations, so capturing i itself would make every callback see 3 and write past the
            // array.
            int k = i;
            tween.onFinish = () => finishes[k]++;
            tween.PlayForward();
            scales.Add(tween);
        }
        World.Do("wait 0.25");
        // At 0.25 s the Once tween is halfway through its 0.5 s run: 1 + 0.5 × (2 − 1) = 1.5.
        Assert.InRange(scales[0].transform.localScale.x, 1.3f, 1.7f);
        World.Do("wait 0.4");
        Assert.Equal(2f, scales[0].transform.localScale.x);
        Assert.True(scales[0].isFinished);
        // At 0.65 s Loop has restarted and is 0.15 s into its second pass, at about 1.3. PingPong
        // is 0.15 s into its way back, at about 1.7.
        Assert.InRange(scales[1].transform.localScale.x, 1f, 1.4f);
        Assert.InRange(scales[2].transform.localScale.x, 1.6f, 2f);
        World.Do("wait 0.5");
        // By 1.15 s Once has finished a single time, while Loop and PingPong have each completed a
        // pass at 0.5 s and 1.0 s.
        Assert.Equal(new[] { 1, 2, 2 }, finishes);

        scales[0].delay = 0.2f;
        scales[0].PlayForward();
        World.Do("wait 0.4");
        // Restarting during the 0.2 s delay resets the tween, so 0.1 s later the scale is still 1.
        // The first start never finishes, and only one more finish is counted after delay plus
        // duration (0.7 s).
        scales[0].PlayForward();
        World.Do("wait 0.1");
        Assert.Equal(1f, scales[0].transform.localScale.x);
        World.Do("wait 0.7");
        Assert.Equal(2f, scales[0].transform.localScale.x);
        Assert.Equal(2, finishes[0]);
    }

    [Fact]
    public void NumbersRollAndCount()
    {
        World.NewGame();
        var cards = StageManager.instance.haveCardCount;
        // Setting number starts a roll: the displayed value stays at 7 while the rolling target
        // shows 9, and the roll ends within 1.1 s.
        cards.number = 9;
        Assert.Contains("CardCountValue: 7", World.Screen);
        Assert.Contains("CardCountRolling: 9", World.Screen);
        World.Do("wait 1.1");
        Assert.Contains("CardCountValue: 9", World.Screen);
        Assert.DoesNotContain("CardCountRolling", World.Screen);

        // The board is activated first because Unity does not run updates or coroutines on
        // inactive objects.
        StageManager.instance.scoreBoard.gameObject.SetActive(true);
        var total = StageManager.instance.scoreBoard.totalScore;
        total.ChangeNumber(10, 20, 1f);
        World.Do("wait 0.5");
        // Halfway through the one-second change the value is 10 + 0.5 × (20 − 10) = 15.
        Assert.Contains("TotalScoreValue: 15", World.Screen);
        World.Do("wait 0.6");
        Assert.Contains("TotalScoreValue: 20", World.Screen);
    }

    [Fact]
    public void ASoftPauseStopsTheMapAndAHardPauseStopsTime()
    {
        World.NewGame();
        World.ClearMap();
        var time = TimeManager.instance;
        var player = UIPlayer.instance;
        // Pause returns true only when it changes the state, so a second call returns false.
        Assert.True(time.Pause());
        Assert.False(time.Pause());
        Assert.Equal(0f, TimeManager.timeScale);
        // A soft pause zeroes the game's own timeScale but leaves Unity's Time.timeScale at 1,
        // which freezes the map while engine time keeps running.
        Assert.Equal(1f, Time.timeScale);
        float y = player.mapPosition.y;
        World.Do("wait 0.5");
        Assert.Equal(y, player.mapPosition.y);
        Assert.True(time.Play());
        World.Do("wait 0.5");
        Assert.True(player.mapPosition.y > y);

        // A hard pause stops Unity time itself, so Time.time does not advance during the wait.
        time.PauseHard();
        float t = Time.time;
        World.Do("wait 0.5");
        Assert.Equal(t, Time.time);
        time.PlayHard();
        Assert.Equal(TimeState.Play, TimeManager.timeState);
        World.Do("wait 0.5");
        Assert.True(Time.time > t);
    }

    [Fact]
    public void TheUIStackKeepsOnePanelALevelAndClosesDownToALevel()
    {
        World.ToMenu();
        // The helper creates and opens a bare panel at the given level, which pushes it onto
        // UIManager's stack.
        UIBase Panel(int level)
        {
            var ui = new GameObject("Panel" + level).AddComponent<UIBase>();
            ui.uiLevel = level;
            ui.Open();
            return ui;
        }
        var ui = UIManager.instance;
        var a = Panel(1);
        var b = Panel(2);
        var c = Panel(3);
        Assert.Equal(c, ui.GetTopUI());
        var b2 = Panel(2);
        // Opening a second level-2 panel closes the open panels at level 2 and above, b and c, and
        // the new one becomes the top.
        Assert.False(b.isOpened || c.isOpened);
        Assert.Equal(b2, ui.GetTopUI());
        var d = Panel(4);
        ui.PopUIStack(b2);
        // Popping b2 also closes d, which sat above it, leaving a on top.
        Assert.False(d.isOpened || b2.isOpened);
        Assert.Equal(a, ui.GetTopUI());
        Panel(2);
        Panel(3);
        // Closing by level 2 shuts every panel at level 2 and above, while the level-1 panel stays
        // open.
        ui.CloseByLevel(2);
        Assert.Equal(a, ui.GetTopUI());
        Assert.True(a.isOpened);
    }

    [Fact]
    public void MusicFadesDownInBattleAndBack()
    {
        World.NewGame();
        var music = SoundManager.instance.bgAudio;
        World.Do("click Option\nwait 0.2\nclick Sound\nclick Close\nwait 4");
        // The first Sound toggle mutes the music, which after the 4 s wait has reached volume 0.
        // The second toggle brings it back to 0.6.
        Assert.Equal(0f, music.volume);
        World.Do("click Option\nwait 0.2\nclick Sound\nclick Close\nwait 4");
        Assert.True(music.isPlaying);
        Assert.Equal("dune_bgm", music.clip.name);
        Assert.Equal(0.6f, music.volume, 2);
        BattleTests.Meet("Slime");
        World.Do("wait 3");
        // In battle the volume drops to 0.3, and it returns to 0.6 once the battle has ended.
        // Volumes are compared to two decimal places.
        Assert.Equal(0.3f, music.volume, 2);
        BattleTests.Attack();
        World.Do("wait 1\nclick DiscardAll\nwait 7");
        Assert.Equal(0.6f, music.volume, 2);
    }

    [Fact]
    public void TheGradientColoursByHeightAndAFinishedStateFallsBackToItsDefault()
    {
        World.Reset();
        var gradient = new GameObject("Title").AddComponent<Gradient>();
        var mesh = new VertexHelper();
        foreach (float y in new[] { 0f, 100f, 25f })
            mesh.AddVert(new UIVertex { position = new Vector3(0, y), color = Color.white });
        gradient.ModifyMesh(mesh);
        var v = new UIVertex();
        mesh.PopulateUIVertex(ref v, 0);
        // The gradient colours by height between the lowest and highest vertex. The vertex at y 25
        // lies a quarter of the way up, so its red is about 0.25 × 255 ≈ 63.75, hence the 62 to 64
        // range.
        Assert.Equal(0, v.color.r);
        mesh.PopulateUIVertex(ref v, 1);
        Assert.Equal(255, v.color.r);
        mesh.PopulateUIVertex(ref v, 2);
        Assert.InRange(v.color.r, 62, 64);

        var animator = new GameObject("Card").AddComponent<Animator>();
        var state = new FinishAnimationState { defaultState = 0, currState = 3 };
        animator.SetInteger("State", 2);
        // On exit the state is reset to defaultState only when the animator's State equals
        // currState. A value of 2 is left as it is, and 3 becomes 0.
        state.OnStateExit(animator, new AnimatorStateInfo(), 0);
        Assert.Equal(2, animator.GetInteger("State"));
        animator.SetInteger("State", 3);
        state.OnStateExit(animator, new AnimatorStateInfo(), 0);
        Assert.Equal(0, animator.GetInteger("State"));
    }
}

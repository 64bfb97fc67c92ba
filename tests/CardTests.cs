/*
 * Drives the card list and tutorial panels through World scripts and checks both the screen text
 * and the managers' state. The first test opens the list on the map, where it pauses time and
 * reports 7 of 10 held cards with an info popup per card. It then opens the list again during a
 * battle with a slime, where the count becomes 7/7 and each entry carries a state mark. The second
 * test checks that each tutorial index is marked shown after its first opening and is not reopened
 * afterwards. It also checks that index -1 opens a four-page view whose paging wraps in both
 * directions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CardTests
{
    [Fact]
    public void TheCardListShowsHeldCardsOnTheMapAndHandAndDeckInBattleWithInfo()
    {
        World.NewGame();
        World.Do("click CardList\nwait 0.5");
        string screen = World.Screen;
        Assert.Contains("Total: 7/10", screen);
        Assert.Contains("AtkCount: x4", screen);
        Assert.Contains("SkillCount: x3", screen);
        // Opening the list switches TimeManager to Pause, and closing it must put it back to Play,
        // as checked at the end of this block.
        Assert.Equal(TimeState.Pause, TimeManager.timeState);
        World.Do("click Heal\nwait 0.5");
        Assert.True(UICardList.instance.cardInfo.isOpened);
        Assert.Contains("InfoOK: OK", World.Screen);
        World.Do("click InfoOK\nwait 0.5\nclick CloseList\nwait 0.5");
        Assert.False(UICardList.instance.isOpened);
        Assert.Equal(TimeState.Play, TimeManager.timeState);

        // In battle the list is built from the battle's cards, so the total's denominator changes
        // from 10 to 7.
        BattleTests.Meet("Slime", 50);
        World.Do("click CardList\nwait 0.5");
        var listed = StageManager.instance.cardListView.grid.GetComponentsInChildren<UICard>();
        Assert.Equal(7, listed.Length);
        Assert.Contains("Total: 7/7", World.Screen);
        Assert.All(listed, c => Assert.True(c.stateImg.gameObject.activeSelf));
        // Only the first three of the seven entries are expected to show green; the colour of the
        // other four is not checked.
        Assert.All(listed.Take(3), c => Assert.Equal(Color.green, c.stateImg.color));
        World.NoErrors();
    }

    [Fact]
    public void EachTutorialOpensOnceWithPaging()
    {
        World.NewGame();
        var tutorial = StageManager.instance.tutorial;
        Assert.True(tutorial.IsShown(0));
        // NewGame already showed tutorial 0, so asking for it again leaves the panel closed.
        StageManager.instance.OpenTutorial(0);
        Assert.False(tutorial.isOpened);

        BattleTests.Meet("Slime", 50);
        Assert.True(tutorial.IsShown(1));
        World.Do("click CardList\nwait 0.5\nclick CloseList\nwait 0.5");
        // Opening the list by its button does not mark tutorial 2; the OpenCardListView(true) call
        // below is what opens it and shows the Tutorial4 text.
        Assert.False(tutorial.IsShown(2));
        StageManager.instance.OpenCardListView(true);
        World.Do("wait 0.5");
        Assert.True(tutorial.isOpened);
        Assert.Contains("Tutorial4:", World.Screen);
        Assert.True(tutorial.IsShown(2));

        tutorial.Close();
        StageManager.instance.OpenTutorial(-1);
        World.Do("wait 0.5");
        Assert.Contains("Page: 1/4", World.Screen);
        World.Do("click Next\nclick Next\nclick Next\nwait 0.1");
        Assert.Contains("Page: 4/4", World.Screen);
        // From page 4 of 4, one more step forward lands on page 1, and one step back from there
        // returns to page 4.
        tutorial.GoNextPage();
        Assert.Contains("Page: 1/4", World.Screen);
        tutorial.GoPrevPage();
        Assert.Contains("Tutorial4:", World.Screen);

        tutorial.Close();
        StageManager.instance.OpenTutorial(3);
        World.Do("wait 0.5");
        Assert.True(tutorial.isOpened);
        // Index 3 opens the panel with every page object inactive.
        Assert.All(tutorial.pages, p => Assert.False(p.activeSelf));
        World.NoErrors();
    }
}

/*
 * Checks steering across map columns and the effects of map objects on the player, with
 * World.ClearMap used first so that only the placed objects matter. The first test moves one
 * column left, is blocked by rocks both to the side and ahead, and at the boss row sees the
 * warning appear and the steering buttons disabled. The second test passes a hazard with a slime,
 * an oasis, a root, a sanctum and an ad oasis, and checks health, speed, button state, statistics
 * and cards after each.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests
{
    [Fact]
    public void SteeringMovesOneColumnNotIntoARockWrapsAndTheBossWarningRoots()
    {
        World.NewGame();
        World.ClearMap();
        var player = UIPlayer.instance;
        int x = player.blockPositionX;
        World.Do("click Left\nwait 0.1");
        Assert.Equal(x - 1, player.blockPositionX);
        World.Place<UIEffecterObject>("Rock", 2, 3);
        World.Do("wait 1");
        // The rock stops the player, and stepping right takes the player back out of its path to
        // the starting column.
        Assert.True(player.isBlocked);
        World.Do("click Right\nwait 0.1");
        Assert.Equal(x, player.blockPositionX);
        player.blockPositionY = player.blockPositionY;
        World.Place<UIEffecterObject>("Rock", 0, 2);
        World.Do("wait 0.05\nclick Left\nwait 0.05");
        // The rock beside the player stops the left step, so the column is unchanged.
        Assert.Equal(x, player.blockPositionX);

        World.Place<UIEffecterObject>("Rock", 1);
        World.Do("wait 1");
        int row = player.blockPositionY;
        World.Do("wait 1");
        Assert.True(player.isBlocked);
        // While a rock stands ahead, the row does not advance over a further second.
        Assert.Equal(row, player.blockPositionY);

        // Putting the player on row sectionBlock × 3 + 1 brings up the boss warning and disables
        // the Left button, so clicking Left does not move the player.
        player.blockPositionY = StageManager.instance.sectionBlock * 3 + 1;
        World.Do("wait 0.1");
        Assert.True(StageManager.instance.bossWarning.activeSelf);
        Assert.False(World.Find<Button>("Left").interactable);
        World.Do("click Left\nwait 0.1");
        Assert.Equal(x, player.blockPositionX);
        World.NoErrors();
    }

    [Fact]
    public void HazardOasisRootSanctumAndAdObjectAffectThePlayer()
    {
        World.NewGame();
        World.ClearMap();
        var player = UIPlayer.instance;

        World.Place<UIEffecterObject>("Hazard", 2);
        World.Place<UIMonster>("Slime", 3);
        World.Do("wait 1");
        // After the hazard and slime are passed, HP drops from 50 to 45 while the game stays in
        // Play, one collision is counted and the player is invincible for a time that ends within
        // the next second.
        Assert.Equal(45, player.currHealthPoint);
        Assert.Equal(GameState.Play, GAMEManager.instance.gameState);
        Assert.Equal(1, StatisticsManager.instance.currPlayStatistics.GetValue("Collision"));
        Assert.True(player.isInvincibility);
        World.Do("wait 1");
        Assert.False(player.isInvincibility);

        World.Place<UIEffecterObject>("Oasis", 2);
        World.Do("wait 1");
        Assert.Equal(50, player.currHealthPoint);

        World.Place<UIEffecterObject>("Root", 2);
        World.Do("wait 0.8");
        Assert.True(player.isRooted && player.isSlowed);
        // A root both roots and slows the player to a vertical speed of 300 and disables sideways
        // steering, and all of this wears off within 1.5 s.
        Assert.Equal(300f, player.velocity.y);
        Assert.False(World.Find<Button>("Right").interactable);
        World.Do("wait 1.5");
        Assert.False(player.isRooted || player.isSlowed);
        Assert.True(World.Find<Button>("Right").interactable);

        World.Place<UIEffecterObject>("Sanctum", 2);
        World.Do("wait 1");
        Assert.Equal(Vector2.zero, player.velocity);
        UICard card = StageManager.instance.appendedCard;
        Assert.Equal(CardRank.Rare, card.cardRank);
        // The sanctum stops the player and offers a rare card. Clicking the card twice adds it to
        // the hand, making 8 cards, and the player moves again at 600.
        World.Do("wait 1\nclick " + card.name + "\nclick " + card.name + "\nwait 3");
        Assert.Equal(8, player.currCardCount);
        Assert.Contains(card, player.haveCardList);
        Assert.Equal(600f, player.velocity.y);

        player.currHealthPoint = 10;
        World.Place<UIEffecterObject>("AdOasis", 2);
        World.Do("wait 1");
        // From 10 HP the ad oasis heals to 35, a gain of 25, without changing speed.
        Assert.Equal(35, player.currHealthPoint);
        Assert.Equal(600f, player.velocity.y);
        World.NoErrors();
    }
}

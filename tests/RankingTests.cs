/*
 * Runs a local RankingServer on a free port and points the game at it through the RANKING_SERVER
 * environment variable. The test then clears the final stage and submits a nickname. It checks
 * that the total score is the sum of its six parts, that nicknames are filtered and validated, and
 * that the ranking lists the player. It also checks that once the server is stopped, the same flow
 * shows the connection error.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xunit;

public class RankingTests
{
    /// <summary>
    /// Binding to port 0 lets the operating system pick a free port, which is read back before the
    /// listener is released for the server to use.
    /// </summary>
    static int FreePort()
    {
        var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        int port = ((IPEndPoint)socket.LocalEndpoint).Port;
        socket.Stop();
        return port;
    }

    static void ClearLastStage()
    {
        World.NewGame();
        // Jumping to the final stage index makes the boss win end the run with the clear score
        // board.
        GAMEManager.instance.stageIndex = GAMEManager.instance.finalStageIndex;
        BattleTests.Meet("Boss");
        BattleTests.Attack();
        World.Do("wait 4");
    }

    [Fact]
    public void AfterAClearTheNicknameGoesToTheServerAndTheRankingShowsThePlayer()
    {
        int port = FreePort();
        var server = new RankingServer(port);
        server.Start();
        Environment.SetEnvironmentVariable("RANKING_SERVER", "http://127.0.0.1:" + port + "/");
        try
        {
            ClearLastStage();
            string screen = World.Screen;
            Assert.Contains("ClearTitle:", screen);
            Assert.Contains("StageScore: 100", screen);
            int total = new[] { "Death", "Collision", "Card", "Stage", "Damage", "Monster" }
                .Sum(kind => int.Parse(Regex.Match(screen, kind + "Score: (-?[0-9]+)").Groups[1].Value));
            Assert.Contains("TotalScoreValue: " + total, screen);
            World.Do("click ScoreOK\nwait 0.5\ntype NickNameInput a-b\nclick NickOK\nwait 0.5");
            Assert.Contains("Message: A nickname needs three letters", World.Screen);
            World.Do("click OK\nwait 0.5\ntype NickNameInput Run ner!\nwait 0.1");
            // Typing "Run ner!" leaves "Runner", so the space and the "!" are dropped. Before
            // this, "a-b" was rejected with the three-letter message.
            Assert.Equal("Runner", StageManager.instance.nickNameInput.nickNameText.text);
            World.Do("click NickOK\nwait 1");
            Assert.Contains("Ranking: 1. Runner " + total, World.Screen);
            // A null nickname in the JSON data is read back as an empty string.
            Assert.Equal("", JsonTransfer.ParseJson("{\"error\":\"false\",\"message\":\"\",\"data\":[{\"nickname\":null}]}")["nickname"]);
            Assert.Equal(1, StatisticsManager.instance.totalPlayStatistics.GetValue("Ranking"));
            World.Do("click RankingOK\nwait 4");
            Assert.Contains("NewGame: New game", World.Screen);

            server.Stop();
            ClearLastStage();
            World.Do("click ScoreOK\nwait 0.5\ntype NickNameInput Runner\nclick NickOK\nwait 1");
            Assert.True(StageManager.instance.rankingCredit.isOpened);
            // With the server stopped, the credit panel still opens and the ranking text carries
            // the socket error.
            Assert.Contains("Ranking: Connection refused", World.Screen);
            World.NoErrors();
        }
        finally
        {
            // The finally block stops the server and clears the variable so that later tests do
            // not reach a dead address.
            server.Stop();
            Environment.SetEnvironmentVariable("RANKING_SERVER", null);
        }
    }
}

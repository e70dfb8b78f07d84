/*
 * Checks a match from start to end: the set-up of devices, teams, cars and spawns, the countdown
 * shown in TimeText, and the two ways a match ends, by timeout or by a car whose health drops to
 * zero. Each test starts afresh with Game.Start, which loads the SceneManager scene and runs one
 * frame. It then drives the match with Game.Run and reads state by object name, by Animator
 * parameter or through private fields.
 */
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MatchTests
{
    [Theory]
    [InlineData(1, 1, 0)]
    [InlineData(2, 1, 1)]
    [InlineData(3, 1, 2)]
    [InlineData(4, 2, 2)]
    public void SetUpGivesEachPlayerADeviceATeamACarAndASpawn(int players, int teamOne, int teamTwo)
    {
        Game.Start(players);
        GameManager game = GameManager.Instance;
        Assert.Equal(teamOne, game.playersCarsReferences[0].Players.Count);
        Assert.Equal(teamTwo, game.playersCarsReferences[1].Players.Count);
        for (int i = 0; i < players; i++)
        {
            Assert.Same(InputManager.Devices[i], Game.Field(game.player[i], "playerInput"));
            Assert.Same(game.playersSpawns[i], Game.Field(game.player[i], "respawnPos"));
            Assert.Contains(game.player[i], game.playersCarsReferences[(int)game.player[i].Team].Players);
        }
        // Game.Start runs one frame after the load, so 180 s less one FRAME_TIME remains, compared
        // to three decimals.
        Assert.Equal(180 - EngineLoop.FRAME_TIME, (float)Game.Field(game, "currentGameTimer"), 3);
    }

    [Fact]
    public void TimerTextCountsDownAndStopsWhenTheMatchEnds()
    {
        Game.Start();
        TMPro.TextMeshProUGUI text = Game.Get<TMPro.TextMeshProUGUI>("TimeText");
        Game.Run(0.5f);
        // About 179.5 s remain here and read as 00:02:59, so part seconds are dropped.
        Assert.Equal("Time: 00:02:59", text.text);
        Game.Get<CarController>("Car2").CarHealht = 0;
        Game.Run(1);
        // After Car2's health is set to zero the text stays put, though another second has run.
        Assert.Equal("Time: 00:02:59", text.text);
    }

    [Fact]
    public void TimeOutMakesTheHealthierCarWinThenReturnsToTheTutorial()
    {
        Game.Start();
        EndGameEvent ended = null;
        EventManager.Instance.AddListener<EndGameEvent>(e => ended = e);
        GameObject light = GameObject.Find("GlobalLight");
        Game.Get<CarController>("Car1").CarHealht = 50;
        Game.Run(180);
        Assert.True(ended.wasTimeOut);
        Assert.False(light.activeSelf);
        Assert.NotNull(GameObject.Find("FinishPanel"));
        // Car1 was lowered to 50, so Player2 gets Won and Player1 gets Loose.
        Assert.Equal(true, Game.Anim("Player2", "Won"));
        Assert.Equal(true, Game.Anim("Player1", "Loose"));
        // Just over two seconds after the end, the Tutorial scene has been loaded.
        Game.Run(2.1f);
        Assert.Equal("Tutorial", SceneManager.activeSceneName);
    }

    [Fact]
    public void CarAtZeroHealthEndsTheMatchNotTimedOut()
    {
        Game.Start();
        EndGameEvent ended = null;
        EventManager.Instance.AddListener<EndGameEvent>(e => ended = e);
        Game.Get<CarController>("Car2").CarHealht = -5;
        Game.Run(0);
        // A car below zero ends the match within one frame, and the end is not marked as a
        // timeout.
        Assert.False(ended.wasTimeOut);
        Assert.Equal(true, Game.Anim("Player1", "Won"));
        Assert.Equal(true, Game.Anim("Player2", "Loose"));
    }
}

/*
 * Runs one timed match between two cars. At startup it binds each player to an input device, a
 * team, a car and a spawn point. Each frame it then counts down from 180 seconds and ends the
 * match as soon as either car's health reaches zero or time runs out. Ending sorts the cars by
 * health, declares the healthier one the winner, raises an EndGameEvent, shows the finish panel
 * and returns to the menu scene after two seconds. GameManagerUI reads the formatted clock from
 * timeText.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using InControl;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    private static GameManager instance;
    public static GameManager Instance;

    public PlayerManager[] player;
    public CarController[] playersCarsReferences;
    public GameObject globalLight;
    [HideInInspector]public string timeText;
    
    private float GAME_TIME=180f;
    
    private float currentGameTimer;
    private bool isPlaying;
    private bool wasTimeOut;

    public bool IsPlaying
    {
        get => isPlaying;
        set => isPlaying = value;
    }

    public GameObject finishGameContainer;
    
    
    private CarController[] leaderboard;
    public GameObject[] playersSpawns;
    private float gameTime;
    private CarController[] playersCars;


    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }
        globalLight.SetActive(true);
        SetControllers();
    }

    private void SetControllers()
    {
        //JUEGO 1 JUGADOR
        if (player.Length == 1)
        {
            player[0].SetPlayerInput(InputManager.Devices[0]);
            playersCarsReferences[0].Team = PlayerTeam.one;
            playersCarsReferences[0].Players.Add(player[0]);
            player[0].SetSpawnPosition(playersSpawns[0]);

            
            
        }
        //JUEGO MULTIJUGADOR
        else
        {
            // The first half of the players join team one on car 0 and the rest join team two on
            // car 1. With 4 players teamCount is 2, so indexes 0 and 1 are team one and 2 and 3
            // are team two; with 3 players only index 0 is on team one. Devices and spawns are
            // matched by index, so both need at least as many entries as there are players.
            var teamCount = (player.Length / 2);

            for (int i = 0; i < player.Length; i++)
            {
                player[i].SetPlayerInput(InputManager.Devices[i]);
                if (teamCount > i)
                {
                    player[i].Team = PlayerTeam.one;
                    playersCarsReferences[0].Team = PlayerTeam.one;
                    playersCarsReferences[0].Players.Add(player[i]);
                }
                else
                {
                    player[i].Team = PlayerTeam.two;
                    playersCarsReferences[1].Team = PlayerTeam.two;
                    playersCarsReferences[1].Players.Add(player[i]);
                }
                player[i].SetSpawnPosition(playersSpawns[i]);
            }
        }
        
        InitLeaderboard();
    }
    
    private void InitLeaderboard()
    {
        // The leaderboard always holds two cars, so playersCarsReferences needs two entries even
        // in single-player mode.
        leaderboard = new CarController[2];
        leaderboard[0] = playersCarsReferences[0];
        leaderboard[1] = playersCarsReferences[1];

        currentGameTimer = GAME_TIME;
        IsPlaying = true;
    }

    private void Update()
    {
        if (IsPlaying)
        {
            PlayingBehavior();
        }
    }

    private void PlayingBehavior()
    {
        currentGameTimer -= Time.deltaTime;
        timeText = ParseTime(currentGameTimer);

        // A destroyed car is checked before the timeout, so if both happen in the same frame
        // wasTimeOut stays false.
        if (CheckCarDestroy())
        {
            FinishGame();
            return;
        }

        if (currentGameTimer <= 0)
        {
            wasTimeOut = true;
            FinishGame();
            return;
        }
    }

    private bool CheckCarDestroy()
    {
        // OrderBy sorts ascending and Reverse flips it, so index 0 holds the car with the most
        // health. With equal health, the stable sort keeps the current order and Reverse swaps it,
        // so tied cars trade places on every call.
        leaderboard = leaderboard.OrderBy(x => x.CarHealht).Reverse().ToArray();

        for (int i = 0; i < leaderboard.Length; i++)
        {
            if (leaderboard[i].CarHealht <= 0)
            {
                return true;
            }
        }

        return false;
    }
    

    private void FinishGame()
    {
        IsPlaying = false;
        globalLight.SetActive(false);
        // Sorting again here means the winner is picked from the health values at the moment the
        // match ends.
        CheckCarDestroy();

        if (wasTimeOut)
        {
            FinishForTimeOut();
        }
        else
        {
            FinishForDestroyOtherPlayer();
        }
        
        StartCoroutine(ReturnToMenu());
        
        EventManager.Instance.Trigger(new EndGameEvent()
        {
            wasTimeOut = wasTimeOut
        });
    }

    private void FinishForTimeOut()
    {
        // Both endings give the same result: the car at index 0, the one with more health, wins.
        leaderboard[0].WonCar();
        leaderboard[1].LooseCar();
    }
    private void FinishForDestroyOtherPlayer()
    {
        leaderboard[0].WonCar();
        leaderboard[1].LooseCar();
    }
    

    private string ParseTime(float totalSeconds)
    {
        TimeSpan t = TimeSpan.FromSeconds(totalSeconds);
        // 180 seconds formats as 00:03:00.
        return t.ToString(@"hh\:mm\:ss");
    }
    
    IEnumerator ReturnToMenu()
    {
        finishGameContainer.SetActive(true);
        // WaitForSeconds uses scaled time, so this delay stretches if Time.timeScale is lowered.
        yield return new WaitForSeconds(2);
        LoadingSceneManager.Instance.LoadScene(LoadingSceneManager.MENU_SCENE_NAME);
    }
}

/*
 * Runs one play session as a singleton. It tracks the state, score and combo. It schedules banana
 * spawns through a self-repeating Invoke chain, scales difficulty with the score, and switches
 * into a timed bonus mode when the combo is high enough. Monkey reports catches, splashes and
 * death here, and HUDController subscribes to FruitCatch. Pause and resume go through
 * Time.timeScale, which also freezes the spawn chain and the bonus timer.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    public enum GameState
    {
        InGame,
        GameOver,
        Pause
    }

    public static GameController Instance;

    public BananaSpawner[] bananaSpawners;
    public AngryMonkey[] angryMonkeys;
    public Monkey monkey;
    public GameOverScreen gameOverScreen;
    public PauseScreen pauseScreen;
    public GameObject hud;

    public AudioClip ingameMusic;
    public AudioClip gameOverMusic;
    public AudioClip bonusMusic;
    public AudioClip bonusActivated;
    public AudioClip headphonesMusic;

    public GameObject DPad;
    public GameObject altDPad;

    public GameState State { get; private set; }
    public int Score { get; private set; }
    public int Combo { get; private set; }
    public bool BonusMode { get; private set; }

    /// <summary>
    /// Raised with the basket and points for each counted catch; coconut catches pass -5 even when
    /// the score is then clamped to zero.
    /// </summary>
    public Action<GameObject, int> FruitCatch;

    public int requiredBonusCombo;
    public int bonusTime;
    float bonusLeftTime;

    Range bananaSpawningTime = new Range();
    float bananaGravityScale = 1f;

    void Start()
    {
        // Revive calls Start again, so this also resets state, music, controls and spawn timers
        // after a revive.
        Instance = this;
        State = GameState.InGame;

        UpdateDifficulty(true);

        SoundManager.Instance.PlayBackgroundMusic(ingameMusic);

        if (SoundManager.Instance.AltControl)
        {
            DPad.SetActive(false);
            altDPad.SetActive(true);
        }

        AdManager.Instance.LoadAds();
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnBackBtnClick();
        }

        if (BonusMode)
        {
            // Uses scaled time, so the bonus countdown stops while paused.
            bonusLeftTime -= Time.deltaTime;

            if (bonusLeftTime <= 0f)
            {
                BonusMode = false;
                // The combo starts again, else the next catch would bring the bonus back at once.
                Combo = 0;
                UpdateDifficulty(true);

                if (!monkey.HeadphonesEnabled)
                {
                    SoundManager.Instance.PlayBackgroundMusic(ingameMusic);
                }
            }
        }
    }

    public void OnBananaCatch(GameObject basket)
    {
        Combo++;
        // Points grow with the streak: the third catch in a row is worth 30.
        int score = 10 * Combo;
        Score += score;

        if (FruitCatch != null)
        {
            FruitCatch(basket, score);
        }
        
        // Activation comes after the FruitCatch notification. UpdateDifficulty is then skipped, so
        // the fast bonus spawn times stay in place until the bonus ends.
        if (!BonusMode && Combo >= requiredBonusCombo)
        {
            ActivateBonus();
        }

        if (!BonusMode)
        {
            UpdateDifficulty();
        }
    }

    public void OnCoconutCatch(GameObject basket)
    {
        if (!BonusMode)
        {
            int score = -5;
            Score += score;
            
            if (FruitCatch != null)
            {
                FruitCatch(basket, score);
            }

            // The score is clamped only after listeners have been told about the full -5.
            if (Score < 0)
            {
                Score = 0;
            }
        }
    }

    public void OnBananaSplash()
    {
        if (!BonusMode)
        {
            Combo = 0;
            monkey.SetFaceExpression(Monkey.FaceExpression.Sad);
        }
    }

    public void OnMonkeyDead()
    {
        // The 3-second delay runs on scaled time, so the game over screen appears three
        // game-seconds later.
        Combo = 0;
        State = GameState.GameOver;

        LeaderboardManager.Instance.SendScore(Score);

        Invoke("ActivateGameOverScreen", 3f);
    }

    public void OnBackBtnClick()
    {
        switch (State)
        {
            case GameState.InGame:
                Pause(true);
                break;

            case GameState.Pause:
                // Resume here only hides the screen; the state stays Pause until Pause(false) is
                // called.
                pauseScreen.Hide();
                break;

            case GameState.GameOver:
                ReturnToMenu();
                break;
        }
    }

    public void ReturnToMenu()
    {
        // Time scale may still be 0 from a pause, and the new scene would otherwise start frozen.
        Time.timeScale = 1f;
        SceneManager.LoadScene("Menu");
    }

    public void Restart()
    {
        int index = SceneManager.GetActiveScene().buildIndex;
        SceneManager.LoadScene(index);
    }

    public void Revive()
    {
        hud.SetActive(true);
        monkey.Revive();
        Start();
    }
    
    public void Pause(bool pause)
    {
        // Each transition is allowed only from the matching state, so repeated calls from focus
        // loss and application pause together have no extra effect.
        if (pause && State == GameState.InGame)
        {
            pauseScreen.Show();
            Time.timeScale = 0f;
            State = GameState.Pause;
            LeaderboardManager.Instance.SendScore(Score);
        }
        else if (!pause && State == GameState.Pause)
        {
            Time.timeScale = 1f;
            State = GameState.InGame;
        }
    }

    void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            Pause(true);
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            Pause(true);
        }
    }

    public void OnHeadphonesActivated()
    {
        SoundManager.Instance.PlayBackgroundMusic(headphonesMusic);
    }

    public void OnHeadphonesDeactivated()
    {
        // Headphone music overrides the others, so removing it picks the track that fits the
        // current mode.
        if (BonusMode)
        {
            SoundManager.Instance.PlayBackgroundMusic(bonusMusic);
        }
        else
        {
            SoundManager.Instance.PlayBackgroundMusic(ingameMusic);
        }
    }

    void ActivateGameOverScreen()
    {
        AdManager.Instance.ShowInterstitialAd(0.5f);
        hud.SetActive(false);
        gameOverScreen.Show();
        SoundManager.Instance.PlayBackgroundMusic(gameOverMusic);
    }

    void ActivateBonus()
    {
        BonusMode = true;
        bonusLeftTime = bonusTime;
        SoundManager.Instance.PlaySoundFx(bonusActivated);

        // Headphone music is left playing; OnHeadphonesDeactivated switches to bonus music later
        // if the bonus is still on.
        if (!monkey.HeadphonesEnabled)
        {
            SoundManager.Instance.PlayBackgroundMusic(bonusMusic);
        }

        foreach (var monkey in angryMonkeys)
        {
            monkey.Disable();
        }

        bananaSpawningTime.Min = 0f;
        // The maximum delay shrinks with the score but never goes below 0.1: at Score 5000 bananas
        // come every 0 to 0.5 seconds.
        bananaSpawningTime.Max = Mathf.Max(1f - Score * 0.0001f, 0.1f);
        RequeueBananaSpawn();
    }

    void UpdateDifficulty(bool requeue = false)
    {
        foreach (var angryMonkey in angryMonkeys)
        {
            // Attack windows shorten by 0.008 seconds per point: at Score 1000 they are 22 to 32
            // seconds, bottoming out at 1 and 2.
            angryMonkey.attackTime.Min = Mathf.Max(30f - Score * 0.008f, 1f);
            angryMonkey.attackTime.Max = Mathf.Max(40f - Score * 0.008f, 2f);

            if (requeue)
            {
                angryMonkey.Requeue();
            }
        }

        // Gravity rises 0.001 per point from 0.25 and reaches its cap of 1 at Score 750.
        bananaGravityScale = Mathf.Min(0.25f + Score * 0.001f, 1f);

        // At Score 1000 spawns come every 2 to 5 seconds; from Score 2000 they stay at 1 to 4.
        bananaSpawningTime.Min = Mathf.Max(3f - Score * 0.001f, 1f);
        bananaSpawningTime.Max = Mathf.Max(6f - Score * 0.001f, 4f);

        if (requeue)
        {
            RequeueBananaSpawn();
        }
    }

    void QueueBananaSpawn()
    {
        Invoke("SpawnBanana", UnityEngine.Random.Range(bananaSpawningTime.Min, bananaSpawningTime.Max));
    }

    void SpawnBanana()
    {
        // The chain reschedules only while in game, so after game over it stops until Start
        // requeues it on revive.
        if (Instance.State == GameState.InGame)
        {
            bananaSpawners[UnityEngine.Random.Range(0, bananaSpawners.Length)].SpawnBanana(bananaGravityScale);
            QueueBananaSpawn();
        }
    }

    void RequeueBananaSpawn()
    {
        // Cancelling first keeps a single pending spawn, so the new timing takes effect at once.
        CancelInvoke("SpawnBanana");
        QueueBananaSpawn();
    }
}

/*
 * Holds the player's settings and progress in GamePlayerData, restoring it from PersistenceManager
 * or seeding defaults in Start, and runs a real-time gift timer stored as an Activity. A new
 * player gets a first timer of four to five hours; on later launches CheckGift runs shortly after
 * Start and, once the timer has finished, starts the next one and opens the gift panel. Update
 * copies the time left into public fields every frame.
 */
using System;
using UnityEngine;

[Serializable]
public class GamePlayerData {
    public float cameraSensitivity;
    public int cameraEffect;
    public int playerLevel;
    public int bestDay;
    public int giftCount;
    public Activity giftActivity;
}

/// <summary>
/// A timed activity, such as the wait for the next gift, that runs from start for durationInSeconds.
/// </summary>
[Serializable]
public class Activity {
    public int durationInSeconds;
    public DateTime start;

    public Activity(int durationInSeconds, DateTime start) {
        this.durationInSeconds = durationInSeconds;
        this.start = start;
    }

    /// <summary>
    /// Fraction of the duration elapsed by wall clock, clamped to 0..1; for example 3600 seconds
    /// into a 14400-second activity gives 0.25.
    /// </summary>
    public float PercentageComplete {
        get {
            double done = (DateTime.Now - start).TotalSeconds / durationInSeconds;
            return done >= 1 ? 1f : (float)Math.Max(done, 0);
        }
    }

    /// <summary>
    /// Clamped at zero once the end time has passed.
    /// </summary>
    public TimeSpan RemainingTime {
        get {
            TimeSpan left = start.AddSeconds(durationInSeconds) - DateTime.Now;
            return left > TimeSpan.Zero ? left : TimeSpan.Zero;
        }
    }
}

public class GamePlayerManager : MonoBehaviour {
    private GamePlayerData gameData;
    private static GamePlayerManager instance;

    public int hoursLeft;
    public int minutesLeft;

    private void Awake() {
        if (!instance) {
            instance = this;
        } else {
            DestroyImmediate(gameObject);
        }
    }

    private void Start() {
        gameData = new GamePlayerData();

        if (PersistenceManager.GetInstance().SaveGameExists()) {
            Load(PersistenceManager.GetInstance().Load().playerData);
            // Deferred by 0.15 seconds instead of running inside Start.
            Invoke("CheckGift", 0.15f);
        } else {
            gameData.cameraSensitivity = 1f;
            gameData.cameraEffect = 5;
            gameData.playerLevel = 0;
            gameData.bestDay = 0;
            gameData.giftCount = 0;
            // 14400 to 17999 seconds, four hours up to just under five.
            int timerInSeconds = UnityEngine.Random.Range(14400, 18000);
            StartActivity(timerInSeconds);
        }
    }

    private void Load(GamePlayerData _data) {
        // A missing player section keeps the fresh, empty GamePlayerData.
        if (_data != null) {
            gameData = _data;
        }
    }

    public GamePlayerData getData() {
        return gameData;
    }

    /// <summary>
    /// Records a new best only when strictly greater, and returns whether it did.
    /// </summary>
    public bool setDaysLast(int _days) {
        if (_days > gameData.bestDay) {
            gameData.bestDay = _days;
            return true;
        }

        return false;
    }

    private void StartActivity(int durationInSecond) {
        gameData.giftActivity = new Activity(durationInSecond, DateTime.Now);
        PersistenceManager.GetInstance().Save();
    }

    private void CheckGift() {
        // Next timer is 18000 to 25199 seconds, five hours up to just under seven.
        int timerInSeconds = UnityEngine.Random.Range(18000, 25200);
        if (gameData.giftActivity.PercentageComplete == 1f) {
            // The new timer starts first, so the RemainingTime passed to the panel is the
            // countdown to the next gift.
            StartActivity(timerInSeconds);
            // activity complete
            if (gameData.giftCount == 4) {
                if (CharacterManager.GetInstance().canUnlockCharacter()) {
                    MenuManagerUI.Instance.OpenGiftPanel(true, gameData.giftActivity.RemainingTime);
                    gameData.giftCount = 0;
                } else {
                    MenuManagerUI.Instance.OpenGiftPanel(false, gameData.giftActivity.RemainingTime);
                    gameData.giftCount = 0;
                }
            } else {
                MenuManagerUI.Instance.OpenGiftPanel(false, gameData.giftActivity.RemainingTime);
                gameData.giftCount++;
            }
        }
    }

    private void Update() {
        // Hours is the hour component, not total hours; timers stay under seven hours, so it still
        // gives the full hour count.
        hoursLeft = gameData.giftActivity.RemainingTime.Hours;
        minutesLeft = gameData.giftActivity.RemainingTime.Minutes;
    }

    public static GamePlayerManager GetInstance() {
        return instance;
    }
}

/*
 * Ties three UI buttons to paused, normal and fast game speed, and shows elapsed game time every
 * frame. Each button only sets the GameSpeed property. The property's setter stores the new speed
 * and maps it to Time.timeScale as 0, 1 or 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTimer : MonoBehaviour {
    public Transform timerUI;

    private void Start()
    {
        timerUI.Find("PlaySpeed-Pause").GetComponent<Button>().onClick.AddListener(() => GameSpeed = GameSpeedEnums.Paused);
        timerUI.Find("PlaySpeed-Normal").GetComponent<Button>().onClick.AddListener(() => GameSpeed = GameSpeedEnums.Normal);
        timerUI.Find("PlaySpeed-Fast").GetComponent<Button>().onClick.AddListener(() => GameSpeed = GameSpeedEnums.Fast);

        timeDisplay = timerUI.Find("TimerDisplay").GetComponent<Text>();
    }

    private void Update()
    {
        // Time.time is scaled time, so the display stops while paused and runs twice as fast on
        // fast speed.
        timeDisplay.text = Util.GetReadableTime(Time.time);
    }

    private GameSpeedEnums GameSpeed {
        get {
            return _gameSpeed;
        }
        set {
            _gameSpeed = value;
            Time.timeScale = GameSpeedToTimeScale();
        }
    }

    private GameSpeedEnums _gameSpeed = GameSpeedEnums.Normal;
    private Text timeDisplay;

    private float GameSpeedToTimeScale()
    {
        switch (_gameSpeed) {
            case GameSpeedEnums.Paused:
                return 0;
            case GameSpeedEnums.Normal:
                return 1;
            case GameSpeedEnums.Fast:
                return 2;
        }

        // This fallback covers any enum value that has no case and keeps normal speed.
        return 1;
    }
}

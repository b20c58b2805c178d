using UnityEngine;

/// <summary>
/// The bonus play scene's manager; Instance is null when the scene has none.
/// </summary>
public class BonusPlayManager : MonoBehaviour
{
    public static BonusPlayManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public void OnResumeGame()
    {
        GamePlaySetting.isPaused = false;
    }

    public void QuitGameButton()
    {
        Singleton<GameManager>.Instance.level_select_status = GameManager.LevelSelectStatus.end_bonus_play_status;
        Singleton<GameManager>.Instance.LoadScene("StartScene", "LevelSelectScene");
    }
}

using UnityEngine;
using TMPro;

/// <summary>
/// The level play scene's manager; Instance is null when the scene has none.
/// </summary>
public class GamePlayManager : MonoBehaviour
{
    public static GamePlayManager Instance { get; private set; }

    public TextMeshPro coinText;
    public PurchaseDialog purchaseCoinDialog;

    void Awake()
    {
        Instance = this;
    }

    public void OnResumeGame()
    {
        GamePlaySetting.isPaused = false;
    }

    /// <summary>
    /// Leaving a level costs a heart.
    /// </summary>
    public void QuitGameButton()
    {
        Singleton<GameManager>.Instance.LoseHeart();
        Singleton<GameManager>.Instance.GotoLevelSelectScene();
    }

    public void UpdateCoinData()
    {
        coinText.text = GameSetting.FormatCoin();
    }
}

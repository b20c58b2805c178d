/*
 * Level-start popup. OpenDialog shows a banner ad and resets the level's progress and game-play
 * information, then fills in the level number, the targets or score goal, the lucky box price with
 * a not-enough-coins warning, and the earned stars. HideDialog hides the ad and the popup and
 * re-enables level selection; Update calls it when Escape is released. UseLuckyBox shows the
 * chosen boost's description and spawns a lucky effect under particleSlot.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using SmartLocalization;
public class PlayLevelDialog : MonoBehaviour
{
    public TargetPanel target_panel;

    public TextMeshPro levelText;
    public TextMeshPro scoreText;
    public TextMeshPro coinText;
    public TextMeshPro errorText;
    public TextMeshPro luckyItemDescription;

    public GameObject particleSlot;
    public GameObject luckyTipObject;
    public GameObject[] starObjects;
    void Update()
    {
        CheckPressBackButton();
    }

    public void CheckPressBackButton()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            HideDialog();
        }
    }
    public void OpenDialog(LevelData levelData)
    {
        gameObject.SetActive(true);

        Singleton<JSManager>.Instance.showBannerAd();
        luckyTipObject.SetActive(false);

        levelData.ResetCurValue();
        GamePlaySetting.ResetGamePlayInformation();

        target_panel.InitTargetPanel(levelData, false, TargetPanel.PanelType.level_select_panel);
        levelText.text = LanguageManager.Instance.GetTextValue("lblLevel") + " " + levelData.level.ToString();
        // The score goal is shown only when the target panel reports no targets.
        if (target_panel.GetTotalTargets() <= 0)
        {
            scoreText.text = levelData.scoreGoal.goalValue.ToString();
            scoreText.gameObject.SetActive (true);
        }
        else
        {
            scoreText.gameObject.SetActive (false);
        }

        coinText.text = JSStoreConstants.softItemsCoins(JSStoreConstants.softItems.LUCKYBOX).ToString();

        // The warning appears when the player's coins are below the lucky box price shown above.
        if (Singleton<JSManager>.Instance.getCoins() < JSStoreConstants.softItemsCoins(JSStoreConstants.softItems.LUCKYBOX))
        {
            errorText.text = LanguageManager.Instance.GetTextValue("lblNotEnoughCoins");
            errorText.gameObject.SetActive(true);
        }
        else
        {
            errorText.gameObject.SetActive(false);
        }

        int stars = GameSetting.GetLevelPlayStar(levelData.level);
        // Turns on the first stars-many of the three star objects: 2 stars shows indices 0 and 1
        // and hides 2. starObjects needs at least three entries.
        for (int i = 0; i < 3; i++)
        {
            if (i + 1 <= stars)
            {
                starObjects[i].gameObject.SetActive(true);
            }
            else
            {
                starObjects[i].gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Escape calls this with the default, so it also plays the pop sound.
    /// </summary>
    public void HideDialog(bool launchSound = true)
    {
        if(launchSound)
            SoundManager.PlaySound(SoundManager.SoundTypes.POP);
        Singleton<GameManager>.Instance.isDisableLevelSelect = false;
        Singleton<JSManager>.Instance.hideBannerAd();
        gameObject.SetActive(false);
    }

    public void UseLuckyBox(GameItem.BoostItemType boostItemType)
    {
        StartCoroutine(UseLuckyBoxRoutine(boostItemType));
    }
    IEnumerator UseLuckyBoxRoutine(GameItem.BoostItemType boostItemType)
    {
        luckyTipObject.SetActive(false);
        luckyItemDescription.text = GameItem.GetDescriptionForBoostItem(boostItemType);
        // The tip stays hidden for one frame before it is shown again, so it is re-enabled even if
        // it was already visible.
        yield return null;
        luckyTipObject.SetActive(true);

        GameObject luckyEffectPrefab = Resources.Load("Prefabs/Effect/LuckyEffect") as GameObject;
        var effectObject = Instantiate(luckyEffectPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        // The effect is parented under particleSlot, then placed half a unit below the slot's
        // origin in local space.
        effectObject.transform.parent = particleSlot.transform;
        effectObject.transform.localPosition = new Vector3(0, -0.5f, 0);
        yield return null;
    }

}

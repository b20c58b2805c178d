/*
 * Pause dialog that shows a banner ad and blocks level selection while it is open. It sends resume
 * and exit to whichever play manager exists, trying the main game before the bonus game. Its two
 * toggles take the saved mute settings when shown, and each toggle change updates both the sound
 * player and the saved setting.
 */
using UnityEngine;

public class PauseDialogScript : MonoBehaviour {
	public UIToggle musicMuteButton;
	public UIToggle soundMuteButton;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ShowDialog()
	{
		Singleton<JSManager>.Instance.showBannerAd ();
		Singleton<GameManager>.Instance.isDisableLevelSelect = true;
		this.gameObject.SetActive(true);
		UpdateSoundCheck();
	}

	public void HideDialog()
	{
		Singleton<JSManager>.Instance.hideBannerAd ();
		Singleton<GameManager>.Instance.isDisableLevelSelect = false;
		this.gameObject.SetActive(false);
	}
	
	public void ResumeButton_Clicked(){
		// Without a GamePlayManager instance, the BonusPlayManager is expected to exist; exit
		// makes the same choice.
		if (GamePlayManager.Instance == null) {
			BonusPlayManager.Instance.OnResumeGame();
		} else {
			GamePlayManager.Instance.OnResumeGame();
		}
		HideDialog();
	}
	
	public void ExitGame_Clicked(){
		if (GamePlayManager.Instance == null) {
			BonusPlayManager.Instance.QuitGameButton();
		} else {
			GamePlayManager.Instance.QuitGameButton();
		}
		HideDialog();
	}
	
	public void OnMuteCheck(){
		SoundManager.MuteMusic(musicMuteButton.value);
		GameSetting.MuteMusic(musicMuteButton.value);
		SoundManager.PlaySound(SoundIndex.SoundIdx.button_click);
	}

	public void OnMuteSound(){
		SoundManager.MuteSound(soundMuteButton.value);
		GameSetting.MuteSound(soundMuteButton.value);
		SoundManager.PlaySound(SoundIndex.SoundIdx.button_click);
	}
	
	public void UpdateSoundCheck(){
		// Saved settings are reloaded first, so the toggles and the sound player follow the stored
		// values rather than earlier ones.
		GameSetting.LoadEnvSetting();
		musicMuteButton.value = GameSetting.isMuteMusic;
		soundMuteButton.value = GameSetting.isMuteSoundEffect;
		SoundManager.MuteMusic(GameSetting.isMuteMusic);
		SoundManager.MuteSound(GameSetting.isMuteSoundEffect);
	}

}

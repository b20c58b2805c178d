/*
 * Makes sure at least one PlaylistController and one MasterAudio exist, creating them from the
 * assigned prefabs only when none is found, and calls JSManager's falseInit in Awake.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class Inicializador : MonoBehaviour
{
    public MasterAudio masterAudioPrefab;
    public PlaylistController playlistControllerPrefab;

    private PlaylistController plc;

    private void Awake()
    {
		Singleton<JSManager>.Instance.falseInit ();

        plc = UnityEngine.Object.FindObjectOfType(typeof(PlaylistController)) as PlaylistController;

        if (plc == null)
        {
            plc = UnityEngine.Object.Instantiate(this.playlistControllerPrefab);
            plc.name = "PlaylistController";
        }

        if (UnityEngine.Object.FindObjectOfType(typeof(MasterAudio)) == null)
        {
            MasterAudio audio = UnityEngine.Object.Instantiate(this.masterAudioPrefab);
            audio.name = "MasterAudio";
        }
    }

    private void Start()
    {
		// Start runs after this Awake has created any missing audio objects, so init follows
		// falseInit.
		Singleton<JSManager>.Instance.init ();
	}
}

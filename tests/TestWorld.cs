// Shared set-up for the tests: a fresh engine, prefs and services, and the first scene as the host builds it.
using DarkTonic.MasterAudio;
using Heyzap;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestWorld
{
    // Clears the engine's objects, saved prefs and every stand-in's recorded state.
    public static void Fresh()
    {
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
        Social.Reset();
        AppStore.Reset();
        HeyzapAds.Reset();
        GameAnalyticsSDK.GameAnalytics.ResourceEvents.Clear();
        ELANManager.Scheduled.Clear();
        MobileNativeMessage.Shown.Clear();
        MasterAudio.PlayedSounds.Clear();
        MasterAudio.MixerMuted = false;
        MasterAudio.PlaylistsMuted = false;
        MasterAudio.UnpauseMixer();
        MasterAudio.UnpauseAllPlaylists();
    }

    // Fresh world, then the first scene.
    public static JSManager StartUp()
    {
        Fresh();
        return Scene();
    }

    // The first scene (Inicializador with its two prefabs) through Awake and Start, on whatever prefs are saved.
    public static JSManager Scene()
    {
        MasterAudio audio = EngineHost.Prefab("MasterAudio").AddComponent<MasterAudio>();
        PlaylistController playlist = EngineHost.Prefab("PlaylistController").AddComponent<PlaylistController>();
        GameObject scene = new GameObject("Inicializador");
        scene.SetActive(false);
        Inicializador init = scene.AddComponent<Inicializador>();
        init.masterAudioPrefab = audio;
        init.playlistControllerPrefab = playlist;
        scene.SetActive(true);
        EngineHost.RunFrames(1);
        return Singleton<JSManager>.Instance;
    }
}

// The start: does the engine's part for the first scene and the play button, then prints what it saw.
using System;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main()
    {
        Console.WriteLine(PlayerPrefs.HasKey("current_coins") ? "saved balance found: " + PlayerPrefs.GetInt("current_coins") + " coins" : "first launch");
        // Prefab objects the scene's Inicializador points at.
        MasterAudio masterAudioPrefab = EngineHost.Prefab("MasterAudio").AddComponent<MasterAudio>();
        PlaylistController playlistPrefab = EngineHost.Prefab("PlaylistController").AddComponent<PlaylistController>();

        // The first scene: one GameObject with Inicializador, its fields set before it wakes.
        GameObject scene = new GameObject("Inicializador");
        scene.SetActive(false);
        Inicializador init = scene.AddComponent<Inicializador>();
        init.masterAudioPrefab = masterAudioPrefab;
        init.playlistControllerPrefab = playlistPrefab;
        scene.SetActive(true);
        EngineHost.RunFrames(1);

        // The start scene's play button.
        Singleton<GameManager>.Instance.OnPlayGame();
        bool loaded = EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "LevelSelectScene", 300);

        JSManager js = Singleton<JSManager>.Instance;
        SmartLocalization.LanguageManager language = SmartLocalization.LanguageManager.Instance;
        Console.WriteLine("language: " + language.CurrentlyLoadedCulture.languageCode + " (lblLevel = " + language.GetTextValue("lblLevel") + ")");
        Console.WriteLine("coins: " + js.getCoins() + ", crystals: " + js.getCrystals());
        Console.WriteLine("hearts: " + GameSetting.heart + " (" + Singleton<GameManager>.Instance.GetCurrentHeartState() + ")");
        Console.WriteLine("max level: " + GameSetting.maxLevel + ", max package: " + GameSetting.maxPackage);
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        PlayerPrefs.Save();
        return loaded ? 0 : 1;
    }
}

/*
 * Singleton that routes scene changes through the Load Menu scene, leaving the intended
 * destination in currentLevelToLoad, and keeps sound and music toggles that are saved and restored
 * through PersistenceManager. isNewGame stays true until the first scene load after this object
 * exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class SceneInfo {
   public bool musicOn;
   public bool soundOn;
}

public class GameSceneManager : MonoBehaviour {
    public string currentLevelToLoad;
    private static GameSceneManager instance;

    public string leveltoLoad = "Test World";

    private bool soundOn = true;
    private bool musicOn = true;

    public bool isNewGame = true;

    private void Awake() {
        if (!instance) {
            instance = this;
            // A vSyncCount of 0 turns off vertical sync; LoadMainMenu sets it again.
            QualitySettings.vSyncCount = 0;
        } else {
            DestroyImmediate(gameObject);
        }
    }

    private void Start() {
        if (PersistenceManager.GetInstance().SaveGameExists()) {
            Load(PersistenceManager.GetInstance().Load().sceneData);
        }
    }

    IEnumerator setNewGame() {
        yield return new WaitForSeconds(0.5f);
    }

    public bool getGameState() {
        return isNewGame;
    }

    /// <summary>
    /// Both loaders open Load Menu rather than the destination itself; only the recorded target
    /// differs.
    /// </summary>
    public void LoadMainMenu() {
        currentLevelToLoad = "Main Menu";
        SceneManager.LoadScene("Load Menu");
        QualitySettings.vSyncCount = 0;
    }

    public void LoadGameLevel() {
        currentLevelToLoad = leveltoLoad;
        SceneManager.LoadScene("Load Menu");
    }

    public void PlayGame() {
        LoadGameLevel();
    }

    public void QuitGame() {
        LoadMainMenu();
    }

    /// <summary>
    /// Unity calls this after each scene load, so any load clears isNewGame.
    /// </summary>
    private void OnLevelWasLoaded(int level) {
        isNewGame = false;
    }

    public SceneInfo getData() {
        SceneInfo _info = new SceneInfo();
        _info.soundOn = soundOn;
        _info.musicOn = musicOn;

        return _info;
    }

    public void Load(SceneInfo _info) {
        soundOn = _info.soundOn;
        musicOn = _info.musicOn;
    }

    public static GameSceneManager GetInstance() {
        return instance;
    }
}

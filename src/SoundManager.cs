using UnityEngine;

public static class SoundManager {
    // Plays only while the saved music setting is on.
    public static void PlayMusic(AudioSource source) {
        if (GameSceneManager.GetInstance().getData().musicOn) {
            source.Play();
        }
    }
}

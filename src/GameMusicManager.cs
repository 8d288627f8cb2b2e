/*
 * Picks one of two music clips at random when the scene starts and plays it, along with the
 * ambient source, through SoundManager.
 */
using UnityEngine;

public class GameMusicManager : MonoBehaviour {
    private AudioClip _currentSound;

    public AudioSource _musicSource;
    public AudioSource _ambientSource;

    void Start() {
        PickSound();
    }

    private void PickSound() {
        // Integer Random.Range excludes its upper bound, so this yields 1 or 2.
        int randomIndex = Random.Range(1, 3);
        switch (randomIndex) {
            case 1:
                _currentSound = Resources.Load("OST 29") as AudioClip;
                break;
            case 2:
                _currentSound = Resources.Load("OST 30") as AudioClip;
                break;
            default:
                break;
        }

        _musicSource.clip = _currentSound;

        SoundManager.PlayMusic(_musicSource);
        SoundManager.PlayMusic(_ambientSource);
    }
}

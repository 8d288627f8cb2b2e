using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The "Load Menu" scene's script: loads the level that GameSceneManager chose.
/// </summary>
public class LoadingScreen : MonoBehaviour {
    private void Start() {
        SceneManager.LoadScene(GameSceneManager.GetInstance().currentLevelToLoad);
    }
}

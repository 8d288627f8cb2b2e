/*
 * At level start, copies the saved camera sensitivity, sets the main camera's effect, then has
 * CharacterManager load the player; the static instance lets other code reach this object and its
 * player.
 */
using UnityEngine;

/// <summary>
/// The level's start: applies the player's camera settings and spawns the player.
/// </summary>
public class SceneHelper : MonoBehaviour {
    private static SceneHelper instance;

    public float camSensitivity = 1f;
    public GameObject player;

    private void Awake() {
        // Set in Awake so GetInstance already works when the scene's Start methods run.
        instance = this;
    }

    private void Start() {
        GamePlayerData data = GamePlayerManager.GetInstance().getData();
        camSensitivity = data.cameraSensitivity;
        Camera.main.GetComponent<CameraManager>().setEffect(data.cameraEffect);
        CharacterManager.GetInstance().LoadPlayer();
    }

    public void setPlayer(GameObject _player) {
        player = _player;
    }

    public static SceneHelper GetInstance() {
        return instance;
    }
}

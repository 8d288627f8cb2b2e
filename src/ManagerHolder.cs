/*
 * Keeps the first ManagerHolder alive across scene loads and destroys any later copy at once,
 * using a static flag.
 */
using UnityEngine;

public class ManagerHolder : MonoBehaviour {
    public static bool spawned = false;

    private void Awake() {
        if (spawned) {
            DestroyImmediate(this.gameObject);
        } else {
            spawned = true;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    private void Start() {

    }

    private void Update() {

    }
}

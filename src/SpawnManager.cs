using UnityEngine;

public class SpawnManager : MonoBehaviour {
    private static SpawnManager instance;

    public Transform target;

    private void Awake() {
        instance = this;
    }

    public void setTarget(Transform _target) {
        target = _target;
    }

    public static SpawnManager getInstance() {
        return instance;
    }
}

using UnityEngine;

public class SmartCrosshair : MonoBehaviour {
    public GameObject enemyCrosshair;

    public void isAimingAtEnemy(bool aiming) {
        enemyCrosshair.SetActive(aiming);
    }
}

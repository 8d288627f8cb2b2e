using UnityEngine;

/// <summary>
/// The player's movement state; CharacterMotor hands it the wanted velocity for the animator.
/// </summary>
public class MovementController : MonoBehaviour {
    public bool isRunning;

    public void SetInput(float velX, float velZ) {
        GetComponent<CharacterAnimator>().SetInput(velX, velZ);
    }
}

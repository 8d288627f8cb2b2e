using UnityEngine;

/// <summary>
/// Base of the character motors: the movement and facing that the motor's input asks for.
/// </summary>
public class Motor : MonoBehaviour {
    [HideInInspector]
    public Vector3 desiredMovementDirection;
    [HideInInspector]
    public Vector3 desiredFacingDirection;
    [HideInInspector]
    public Quaternion alignCorrection = Quaternion.identity;

    public Vector3 desiredVelocity {
        get { return desiredMovementDirection; }
    }
}

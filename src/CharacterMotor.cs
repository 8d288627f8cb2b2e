/*
 * Each frame turns joystick or keyboard input into a local movement direction relative to the main
 * camera, and turns the character toward where the camera looks. Update skips paused frames, then
 * forwards the base Motor's desiredVelocity to the MovementController, recomputes
 * desiredMovementDirection and rotates the transform.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[AddComponentMenu("After Us/Character Motor")]
public class CharacterMotor : Motor {

	//Input and movement
	private float touchDuration;
	private Touch touch = new Touch();
	private MovementController movementController;
	
	[AdvancedInspector.Group("Movemet Values")]
	public ObscuredFloat maxRotationSpeed = 270f;
	[AdvancedInspector.Group("Movemet Values")]
	public ObscuredFloat movementMultiplier = 1f;
	
	//Setup
	void Awake()
	{
		movementController = (MovementController) GetComponent (typeof(MovementController));
	}
	
	//Rotation FIxed update
	void UpdateFacingDirection ()
	{
		//Check LHS and RHS input
		float inputMag = desiredFacingDirection.magnitude;
		
		//Final Vector
		Vector3 forward = (transform.rotation * desiredMovementDirection) * (1 - inputMag) + (desiredFacingDirection * inputMag);
		// With desiredFacingDirection set to the unit camera forward, inputMag is 1 and the blend
		// above reduces to that forward, flattened here onto the character's horizontal plane.
		forward = Util.ProjectOntoPlane (forward, transform.up);
		forward = (alignCorrection) * forward;
		
		//Rotation
		if (forward.sqrMagnitude > 0.01f)
		{
			// The step passed is maxRotationSpeed times deltaTime, 5.4 at 270 and 0.02 s;
			// flattened vectors shorter than 0.1 leave the rotation unchanged.
			Vector3 newForward = Util.ConstantSlerp (transform.forward, forward, maxRotationSpeed * Time.deltaTime);
			newForward = Util.ProjectOntoPlane (newForward, transform.up);
			Quaternion newRotation = new Quaternion ();
			newRotation.SetLookRotation (newForward, transform.up);
			transform.rotation = newRotation;
		}
	}
	
	//Sending
	void UpdateVelocity()
	{
		movementController.SetInput (desiredVelocity.x,desiredVelocity.z);
	}

	void UpdateMovement()
	{
		Vector3 direction = Vector3.zero;
		if (Application.isEditor) {
			direction = new Vector3(Input.GetAxis("Horizontal"),Input.GetAxis("Vertical"),0f);
		} 
		else 
		{
			direction = new Vector3(TouchControlsKit.TCKInput.GetAxis("Left Joystick", "Horizontal"),TouchControlsKit.TCKInput.GetAxis("Left Joystick", "Vertical"),0f);
		}
		
		if (direction.magnitude > 1.0f)
		{
			direction = direction.normalized;
		}
		
		// Squares the length while keeping the direction, for finer control near the centre: a
		// stick at 0.5 gives 0.25.
		direction = direction.normalized * Mathf.Pow(direction.magnitude, 2.0f);
		direction = Camera.main.transform.rotation * direction;

		// Input lies in the camera's screen plane; this rotation carries the camera's backward
		// axis onto the character's up, laying that plane on the ground before the result is made
		// local.
		Quaternion rot = Quaternion.FromToRotation (Camera.main.transform.forward * -1, transform.up);
		direction = rot * direction;
		direction = Quaternion.Inverse(transform.rotation) * direction;
		direction *= movementMultiplier;
		
		desiredMovementDirection = direction;
	}
	
	//Rotation Update
	void Update()
	{
		if(Time.deltaTime == 0 || Time.timeScale == 0)
		{
			return;
		}

		desiredFacingDirection = Camera.main.transform.forward;

		// desiredVelocity is sent before this frame's movement direction is computed.
		UpdateVelocity ();
		UpdateMovement ();
		UpdateFacingDirection ();
	}

}

using UnityEngine;

[System.Serializable]
public class BoneSegment{
	public Transform bone;
	public float wieght;
	public float offset;

}

/// <summary>
/// Sets animator parameters and bends the spine and head after animation, so the upper body follows
/// the camera pitch.
/// </summary>
public class CharacterAnimator : MonoBehaviour {


	//Array of bones to rotate
	public BoneSegment[] boneSegments;
	public BoneSegment headSegment;
	public float headAngle = -15;

	//private variables
	private CameraManager cameraManager;
	private Animator animator;
	private MovementController _moveController;
    private Vector3 velocity;
    private bool _inMelee;

	//Real time updates
	void Start () {
		// May be null if the main camera has no CameraManager. The bone loop checks for this.
		cameraManager = Camera.main.GetComponent<CameraManager>();
		_moveController = GetComponent<MovementController>();
	}

	/// <summary>
	/// Runs after the Animator poses the bones, so these rotations sit on top of the animated pose
	/// and are rebuilt every frame.
	/// </summary>
	private void LateUpdate()
	{
		LUpdate_VLookAngle ();
		Update_headangle ();
	}

	private void Update()
	{
		UpdatePlayerPosition ();
	}
		
	//Animatino syncing after external rotations (NOT IN UPDATE)
	void LUpdate_VLookAngle () {
		// Each bone turns about the character's right axis by (pitch - offset) * weight. For
		// example, pitch 30, offset 0 and weight 0.5 give 15 degrees, and the segments' turns add
		// up along the chain.
		foreach(BoneSegment seg in boneSegments)
		{
			if(cameraManager != null)
				seg.bone.RotateAround(seg.bone.position,transform.right,(cameraManager.getVerticalAngle() - seg.offset) * seg.wieght);
		}	
		if(cameraManager != null)
			animator.SetBool ("Aiming",cameraManager.isAiming ());
	}

	//Animatino syncing after external rotations (NOT IN UPDATE)
	void Update_headangle () {
		// Constant tilt applied every frame, e.g. headAngle -15 with weight 1 gives -15 degrees.
		headSegment.bone.RotateAround(headSegment.bone.position,transform.right,headAngle * headSegment.wieght);	
	}

	//For SHooter player movement
	void UpdatePlayerPosition()
	{
		// Splits velocity into components along the character's forward and right axes, for
		// forward and strafe blending.
		float velZ = Vector3.Dot(transform.forward, velocity);
		float velX = Vector3.Dot(transform.right, velocity);
		
		animator.SetFloat("Speed", velocity.magnitude);
		animator.SetFloat("Vertical", velZ);
		animator.SetFloat("Horizontal", velX);
		animator.SetBool ("Running",_moveController.isRunning);
	}

	//Die Animation
	public void Die()
	{
		animator.SetTrigger("Die");
	}

	//Revie Animation
	public void Revive()
	{
		animator.SetTrigger("Revive");		
	}

	public void Fire()
	{
		animator.SetTrigger("Fire");		
	}

	//Throw grenade animation
	public void ThrowGrenade()
	{
		animator.SetTrigger("ThrowGrenade");		
	}	

	//Reload Weapon Animation
	public void ReloadWeapon()
	{
		animator.SetTrigger("Reload");		
	}

	//End Reload Weapon ANimation
	public void endReloadWeapon()
	{
		animator.SetTrigger("EndReload");		
	}
	//Change Animator
	public void ChangeAnimator(RuntimeAnimatorController _newAnim)
	{

		if(animator == null)
		{
			return;		
		}
		animator.runtimeAnimatorController = null;
		animator.runtimeAnimatorController = _newAnim;
    }
    
	//Setting input Direction
	public void SetInput(float velX,float velZ)
	{
		velocity = new Vector3(velX,0,velZ);
	}

	//Setting Animator
	public void SetAnimator(Animator _animator)
	{

		// Must be called before Update runs, because animator is used there without a check. Only
		// boneSegments[0] is looked up, so the array must not be empty, and later segments keep
		// their inspector bones.
		animator = _animator;
		
		//Searching Spine segments from Character Model hierarchy
		boneSegments[0].bone = SearchHierarchyForBone(_animator.transform,"Character_Spine");
		headSegment.bone = SearchHierarchyForBone(_animator.transform,"Character_Neck");			
	}	

	//Search for bone in hierarchy
	public Transform SearchHierarchyForBone(Transform current, string name)
	{
		if (current.name == name)
		{
			return current;
		}
		
		for (int i = 0; i < current.childCount; ++i)
		{
			Transform found = SearchHierarchyForBone (current.GetChild (i), name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	//Getting animator
	public Animator getAnimator()
	{
		return animator;		
	}
}

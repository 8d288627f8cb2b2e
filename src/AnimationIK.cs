using UnityEngine;

/// <summary>
/// While useIk is set, the right hand is pinned to rightHandPos through animator IK. Unity calls
/// OnAnimatorIK only on layers with IK Pass enabled.
/// </summary>
public class AnimationIK : MonoBehaviour {

	//Reference animator
	private Animator animator;
	
	//Reference where we want our IK Position 
	public Transform rightHandPos;	
	//To activate IK or not
	public bool useIk;
	
	//Initial Setup
	void Start () 
	{
		animator = GetComponent<Animator>();
	}

	//Sets IK Position for animui
	public void SetUP(Vector3 _localPos)
	{
		// Reparents the existing target onto the bone named Character1_RightHand, so _localPos is
		// relative to that hand. If no bone matches, the parent becomes null.
		rightHandPos.parent = SearchHierarchyForBone (transform, "Character1_RightHand");
		rightHandPos.localPosition = _localPos;
		useIk = true;
	}

	//Sets IK Position for anim
	public void SetUP(Transform _localhand)
	{
		rightHandPos = _localhand;
		useIk = true;		
	}

	//Animator IK
	void OnAnimatorIK()
	{

		//Checks for IK weights
		if(!useIk)
		{
			return;	
		}

		//Sets IK Weights
		if(useIk)
		{
			// Full weight makes the hand match the target's position and rotation exactly.
			animator.SetIKPositionWeight (AvatarIKGoal.RightHand, 1f);
			animator.SetIKRotationWeight (AvatarIKGoal.RightHand, 1f);
			animator.SetIKPosition (AvatarIKGoal.RightHand, rightHandPos.position);
			animator.SetIKRotation (AvatarIKGoal.RightHand, rightHandPos.rotation);
		}
		else
		{
			animator.SetIKPositionWeight (AvatarIKGoal.RightHand, 0f);
			animator.SetIKRotationWeight (AvatarIKGoal.RightHand, 0f);
		}
		
	}	

	/// <summary>
	/// Depth-first search that checks current itself first. The first match wins, and null is
	/// returned if none matches.
	/// </summary>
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

}

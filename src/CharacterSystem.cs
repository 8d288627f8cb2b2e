using UnityEngine;

/// <summary>
/// On the player: shows the chosen character's model and primary weapon, and hands the model's Animator
/// to CharacterAnimator.
/// </summary>
public class CharacterSystem : MonoBehaviour {
    public Transform characterModels;
    public Transform weaponModels;

    public void SetCharacter(string characterName, string[] weaponNames) {
        GameObject model = ShowOnly(characterModels, characterName);
        ShowOnly(weaponModels, weaponNames[0]);
        GetComponent<CharacterAnimator>().SetAnimator(model.GetComponent<Animator>());
    }

    private GameObject ShowOnly(Transform parent, string childName) {
        GameObject shown = null;
        for (int i = 0; i < parent.childCount; i++) {
            GameObject child = parent.GetChild(i).gameObject;
            child.SetActive(child.name == childName);
            if (child.name == childName) {
                shown = child;
            }
        }

        return shown;
    }
}

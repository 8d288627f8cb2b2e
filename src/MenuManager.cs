using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the current choice in the menu scene. CharacterManager finds it through the "MenuManager" tag.
/// </summary>
public class MenuManager : MonoBehaviour {
    public CharacterModelUI characterModelUI;
    public Text primaryWeaponText;
    public Text secondaryWeaponText;

    // CharacterManager outlives the menu scene, so a menu built again shows its current choice.
    private void Start() {
        CharacterManager characters = CharacterManager.GetInstance();
        SetMenuCharacter(characters.currentCharacter);
        SetPrimaryMenuWeapon(characters.getCurrentWeapon(0));
        SetSecondaryMenuWeapon(characters.getCurrentWeapon(1));
    }

    public void SetMenuCharacter(string characterName) {
        characterModelUI.SetCharacter(characterName);
    }

    public void SetPrimaryMenuWeapon(string weaponName) {
        primaryWeaponText.text = weaponName;
    }

    public void SetSecondaryMenuWeapon(string weaponName) {
        secondaryWeaponText.text = weaponName;
    }
}

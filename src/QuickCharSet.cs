/*
 * Inspector helper that, for each character in the manager's roster, finds the child of allChar
 * with the same name, clones it under a new copy of tempGO parented to parent, and names both
 * after the character.
 */
using UnityEngine;
using AdvancedInspector;

public class QuickCharSet : MonoBehaviour {
    public CharacterManager manager;

    public GameObject tempGO;
    public Transform parent;
    public Transform allChar;

    [Inspect]
    public void setCharacters() {
        for (int i = 0; i < manager.allCharacters.Count; i++) {
            for (int j = 0; j < allChar.childCount; j++) {
                // Only the first matching child is used for each character; a character with no
                // match gets nothing.
                if (manager.allCharacters[i].name == allChar.GetChild(j).name) {
                    GameObject temp = Instantiate(tempGO);

                    GameObject _char = Instantiate(allChar.GetChild(j).gameObject);
                    temp.transform.parent = parent;
                    temp.transform.name = manager.allCharacters[i].name;

                    _char.transform.parent = temp.transform;
                    _char.transform.name = manager.allCharacters[i].name;
                    _char.transform.localPosition = Vector3.zero;
                    _char.transform.rotation = Quaternion.identity;
                    // Every cloned model gets the same uniform scale, and its rotation is reset in
                    // world space.
                    _char.transform.localScale = new Vector3(53.30516f, 53.30516f, 53.30516f);
                    break;
                }
            }
        }
    }
}

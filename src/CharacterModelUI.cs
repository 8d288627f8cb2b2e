/*
 * Shows one character model at a time in a menu, spinning it and an optional light. getChar
 * rebuilds allCharacters by pairing each character from the CharacterManager with the child of
 * allcharGO of the same name, and SetCharacter activates the chosen entry.
 */
using UnityEngine;
using UnityEngine.UI;
using AdvancedInspector;
using System.Collections.Generic;
using System;

[System.Serializable]
public class menuCharacter
{
	public string characterName;
	public GameObject characterGO;
}

public class CharacterModelUI : MonoBehaviour {
	[Group("Characters")]
	public List<menuCharacter> allCharacters;
	//ui text for character model ui
	public Text characterName;
	public GameObject lightGO;

	public CharacterManager _manager;
	public Transform allcharGO;
	private GameObject currentGO;

	[Inspect]
	[Tab(TabEnum.Four)]
	public void getChar()
	{
		// Order follows the manager's list; characters with no same-named child are skipped, and
		// the first matching child is used.
		allCharacters.Clear ();
		List<Character> ac = _manager.allCharacters;
		for(int i=0;i<ac.Count;i++)
		{
			for(int j=0;j<allcharGO.childCount;j++)
			{
				if(ac[i].name.Equals(allcharGO.GetChild(j).name))
				{
					menuCharacter mc = new menuCharacter ();
					mc.characterName = ac[i].name;
					mc.characterGO = allcharGO.GetChild (j).gameObject;
					allCharacters.Add (mc);
					break;
				}
			}
		}
	}
	//Set character Function
	public void SetCharacter(String _characterName)
	{
		//Loop through all prefabed characters
		int currentIndex = -1;
		// Every model is hidden first; if several entries share the name the last is shown, and
		// with no match currentIndex stays -1 and the indexing below throws.
		for(int i=0;i<allCharacters.Count;i++)
		{
			//First Deactivate all characters
			allCharacters[i].characterGO.SetActive(false);

			//Check if Correct character
			if(allCharacters[i].characterName == _characterName)
			{
				currentIndex = i;
			}
		}

		if(characterName != null)
		{
			//Set ui text for character nam
			characterName.text = _characterName;
		}
		//Activate selected character
		allCharacters[currentIndex].characterGO.SetActive (true);

		currentGO = allCharacters[currentIndex].characterGO;
	}

	void Update()
	{
		// Needs SetCharacter to have run; the model turns 35 degrees per second about its up axis,
		// the light at the same rate about its negative forward axis.
		currentGO.transform.Rotate (Vector3.up * Time.deltaTime * 35f);
		if (lightGO != null) {
			lightGO.transform.Rotate (-Vector3.forward * Time.deltaTime * 35f);
		}
	}

}

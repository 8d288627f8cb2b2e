using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

// The engine's part: the scenes, the frames and the player's input. The scripts do the rest.
Application.persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "save");
Console.WriteLine("Save folder: " + Application.persistentDataPath);
Scenes.Register();

SceneManager.LoadScene("Main Menu");
Frames(30);
Show("Main Menu started");

CharacterManager characters = CharacterManager.GetInstance();
characters.SetCharacter("Ana");
characters.SetWeapon("Shotgun");
Show("chose Ana and the Shotgun");

PurchaseManager.GetInstance().BuyConsumable(50);
Show("tried to buy 50 gems");

Scenes.playButton.Play();
Frames(2);
Show("pressed Play");

Input.SetAxis("Mouse X", 1f);
Input.SetAxis("Mouse Y", -0.5f);
Input.SetAxis("Vertical", 1f);
Frames(60);
GameObject player = SceneHelper.GetInstance().player;
Transform models = player.GetComponent<CharacterSystem>().characterModels;
for (int i = 0; i < models.childCount; i++) {
    if (models.GetChild(i).gameObject.activeSelf) Console.WriteLine("  player model: " + models.GetChild(i).name);
}
Console.WriteLine("  player at " + player.transform.position + ", facing " + player.transform.eulerAngles);
Console.WriteLine("  camera angles " + Camera.main.transform.eulerAngles + " at " + Camera.main.transform.position);
Show("moved and looked around for a second");

void Frames(int count) {
    for (int i = 0; i < count; i++) Engine.Frame();
}

void Show(string step) {
    CharacterManager c = CharacterManager.GetInstance();
    Console.WriteLine(string.Format("[{0}] scene: {1}; character: {2}; weapons: {3} / {4}; gems: {5}", step, SceneManager.GetActiveScene().name,
        c.currentCharacter, c.getCurrentWeapon(0), c.getCurrentWeapon(1), ResourceManager.GetInstance().getData().Gem));
}

/*
 * Forwards a menu play action to the GameSceneManager singleton to start the game.
 */
using UnityEngine;

public class MenuHelper : MonoBehaviour {

    public void Play() {
        GameSceneManager.GetInstance().PlayGame();
    }

}

/*
 * Serializable pair of gold and gem counts, for saving resources.
 */
using UnityEngine;

[System.Serializable]
public class ResourceData {
    public int Gold;
    public int Gem;
}

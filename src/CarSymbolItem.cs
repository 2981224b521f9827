/*
 * Serializable set of three sprites for a car's intact, crashed and broken looks.
 */
using UnityEngine;

[System.Serializable]
public class CarSymbolItem
{
	public Sprite intactSprite;
	public Sprite crashedSprite;
	public Sprite brokenSprite;
}

/*
 * Pairs a Block with flags for whether it is shrinking or growing.
 */
using UnityEngine;
using Controller.InGame;
using Common;

public class TutorialBlock
{
	public Block block;
	public bool isShrinking;
	public bool isGrowing;
}

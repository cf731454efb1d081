/*
 * Holds one world's lock and circle images, name text, fade flags and timings, purchase state and
 * ID.
 */
using UnityEngine.UI;

public class UnlockWorld
{
	public bool lockFadeOutAnim;

	public int lockFadeOutTime;

	public Image lockImageFade;

	public Image circleImageFade;

	public bool worldNameFadeInAnim;

	public int worldFadeInTime;

	public Text worldNameImageFade;

	public bool isPurchased;

	public bool waitForParticle;

	public int worldID;
}

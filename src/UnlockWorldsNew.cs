/*
 * Holds the same per-world fields, with a play image and lock text in place of the circle image.
 */
using UnityEngine.UI;

public class UnlockWorldsNew
{
	public bool lockFadeOutAnim;

	public int lockFadeOutTime;

	public Image lockImageFade;

	public Image playImageFade;

	public Text lockText;

	public bool worldNameFadeInAnim;

	public int worldFadeInTime;

	public Text worldNameTextFade;

	public bool isPurchased;

	public bool waitForParticle;

	public int worldID;
}

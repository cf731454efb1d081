/*
 * Drives the ring-shaped progress fill around the fast mode button from stored world 1 progress. A
 * caller records the starting value with SaveExProgress, then StartFastModeProgressAnimation sets
 * a target, and Update grows the fill toward it. A full ring starts the world animations. After a
 * 1.2 second delay, a two-phase glow fade runs in Update and ends by enabling the focus animation.
 */
using System;
using System.Collections;
using Controller;
using UnityEngine;
using UnityEngine.UI;

public class FastModeButton : MonoBehaviour
{
	private void Start()
	{
		// Stored progress p maps to (p - 1) / 50, so p = 1 gives an empty ring, p = 26 gives 0.5
		// and p = 51 gives a full ring.
		this.SetFastModeButtonProgress((DataStoredOnDevice.GameData.ProgressWorld1 - 1f) / 50f);
	}

	private void Update()
	{
		if (this.fastModeProgressAnimation)
		{
			// Fill rises by a tenth per second, so empty to full takes ten seconds at any frame
			// rate.
			if (this.buttonProgress.fillAmount < this.world1Progress)
			{
				this.exWorld1Progress += Time.deltaTime / 10f;
				this.buttonProgress.fillAmount = this.exWorld1Progress;
			}
			else
			{
				// Snaps to the exact target, since the last step can overshoot it. A full ring starts
				// the unlock animations, with or without a world change.
				this.buttonProgress.fillAmount = this.world1Progress;
				this.fastModeProgressAnimation = false;
				if (this.world1Progress >= 1f)
				{
					this.StartOtherUnlockAnimations();
				}
			}
		}
		if (this.glowCircleAnimation > 0)
		{
			// Phase 1 fades the ring out while it grows and the button alpha rises, and it ends
			// only once ring alpha passes -0.2.
			if (this.glowCircleAnimation == 1)
			{
				if (this.buttonProgress.color.a > -0.2f)
				{
					this.buttonProgress.color = new Vector4(this.buttonProgress.color.r, this.buttonProgress.color.g, this.buttonProgress.color.b, this.buttonProgress.color.a - Time.deltaTime * this.alphaIndex);
					this.buttonProgress.transform.localScale = new Vector3(this.buttonProgress.transform.localScale.x + Time.deltaTime * this.scaleIndex, this.buttonProgress.transform.localScale.y + Time.deltaTime * this.scaleIndex, this.buttonProgress.transform.localScale.z);
					this.buttonMain.color = new Vector4(this.buttonMain.color.r, this.buttonMain.color.g, this.buttonMain.color.b, this.buttonMain.color.a + Time.deltaTime * this.alphaIndex);
				}
				else
				{
					// Resets the ring to the unlock colour at normal scale before the second fade.
					this.buttonProgress.color = this.unlockColor;
					this.buttonProgress.transform.localScale = Vector3.one;
					this.glowCircleAnimation = 2;
				}
			}
			else if (this.glowCircleAnimation == 2)
			{
				// Phase 2 fades the ring from the unlock colour's alpha down to zero while it
				// keeps growing, then goes idle and enables the focus animation.
				if (this.buttonProgress.color.a > 0f)
				{
					this.buttonProgress.color = new Vector4(this.buttonProgress.color.r, this.buttonProgress.color.g, this.buttonProgress.color.b, this.buttonProgress.color.a - Time.deltaTime * this.alphaIndex);
					this.buttonProgress.transform.localScale = new Vector3(this.buttonProgress.transform.localScale.x + Time.deltaTime * this.scaleIndex, this.buttonProgress.transform.localScale.y + Time.deltaTime * this.scaleIndex, this.buttonProgress.transform.localScale.z);
				}
				else
				{
					this.glowCircleAnimation = 0;
					this.fastFocusAnim.enabled = true;
				}
			}
		}
	}

	private void StartOtherUnlockAnimations()
	{
		if (this.isWorldChanging)
		{
			// The line animation gets the newest unlocked world's index, one less than the
			// unlocked count.
			this.newHomeController.StartWorldLineAnimation(DataStoredOnDevice.GameData.UnlockedWorlds - 1, this.isUnlockNextWorld);
		}
		this.worldController.GoToNextWorldAnimations(this.isWorldChanging);
		base.StartCoroutine(this.FastUnlockAnimation());
	}

	private IEnumerator FastUnlockAnimation()
	{
		// The delay lets the world animations play before glow phase 1 begins in Update.
		yield return new WaitForSeconds(1.2f);
		this.glowCircleAnimation = 1;
		yield break;
	}

	public void SetFastModeButtonProgress(float locKProgress)
	{
		try
		{
			// Below 1 the button shows as locked, and values under 0.2 (stored progress under 11)
			// show an empty ring.
			if (locKProgress < 1f)
			{
				this.buttonMain.color = this.lockColor;
				this.buttonProgress.fillAmount = ((locKProgress >= 0.2f) ? locKProgress : 0f);
			}
			else
			{
				this.buttonMain.color = this.unlockColor;
				// During glow phase 1 the fill is kept so that the ring stays visible while it
				// fades.
				if (this.glowCircleAnimation != 1)
				{
					this.buttonProgress.fillAmount = 0f;
				}
				this.fastFocusAnim.enabled = true;
			}
		}
		catch (Exception ex)
		{
			// Any exception while setting the images is reported to the error controller and
			// swallowed.
			this.errorController.SubmitError("FMBTN136:" + ex.Message, false);
		}
	}

	public void SaveExProgress(int exWorldProgressInt)
	{
		// Uses the same (p - 1) / 50 mapping and becomes the starting point of the next fill
		// animation.
		this.exWorld1Progress = (exWorldProgressInt - 1f) / 50f;
	}

	public void StartFastModeProgressAnimation(int newProgress, bool isWorldChanging, bool isUnlockNextWorld)
	{
		this.world1Progress = (newProgress - 1f) / 50f;
		// Progress under 11 counts as none, so the target becomes -0.02 and the button is set
		// locked and empty without animating.
		if (newProgress < 11)
		{
			newProgress = 0;
			this.world1Progress = (newProgress - 1f) / 50f;
		}
		if (newProgress == 0)
		{
			this.SetFastModeButtonProgress(this.world1Progress);
		}
		else if (this.exWorld1Progress < this.world1Progress)
		{
			this.buttonProgress.fillAmount = this.exWorld1Progress;
			this.isWorldChanging = isWorldChanging;
			this.isUnlockNextWorld = isUnlockNextWorld;
			this.fastModeProgressAnimation = true;
		}
	}

	public void FastModeButtonSetActive(bool active)
	{
		this.buttonMain.gameObject.SetActive(active);
	}

	public NewHomeController newHomeController;

	public WorldController worldController;

	public SFXController sfxController;

	public ErrorController errorController;

	public ScoreManager scoreManager;

	public Image buttonMain;

	public Image buttonProgress;

	public Color unlockColor;

	public Color lockColor;

	public FastFocus fastFocusAnim;

	/// <summary>
	/// At its initial 1, only a target above a full ring would animate, so SaveExProgress normally
	/// comes first.
	/// </summary>
	private float exWorld1Progress = 1f;

	private float world1Progress;

	private bool fastModeProgressAnimation;

	/// <summary>
	/// Alpha change per second in both glow phases.
	/// </summary>
	private float alphaIndex = 0.95f;

	/// <summary>
	/// Scale growth per second in both glow phases.
	/// </summary>
	private float scaleIndex = 0.6f;

	private bool isWorldChanging;

	private bool isUnlockNextWorld;

	/// <summary>
	/// 0 is idle, while 1 and 2 are the glow phases stepped in Update.
	/// </summary>
	private int glowCircleAnimation;
}

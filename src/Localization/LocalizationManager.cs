/*
 * Picks a display language once at startup, loads the matching table of localized strings from a
 * JSON text resource, and serves lookups by key for the rest of the game. Awake registers the
 * first instance in a static field and maps the device language code to a resource name. It sets
 * the shared GameData.IsRTL and GameData.IsRussian flags, nudges a set of inspector-assigned UI
 * elements so translated labels fit, and then passes the resource name to LoadLocalizedText, which
 * fills the private dictionary and raises the ready flag. GetLocalizedValue reads that dictionary,
 * so it depends on Awake having run first, and GetIsReady reports whether a load has completed.
 * Failures are reported through the assigned ErrorController with a short code, and Awake falls
 * back to English.
 */
using Controller;
using DataStoredOnDevice;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Localization
{

	/// <summary>
	/// Responsible for Localizing the game
	/// </summary>
	public class LocalizationManager : MonoBehaviour
	{
		/// <summary>
		/// Set by the first LocalizationManager to run Awake, and later copies do not replace it.
		/// Callers reach lookups through this field, so it is null until some instance has woken.
		/// </summary>
		[HideInInspector] public static LocalizationManager instance;

		/// <summary>
		/// Key-to-text table built by LoadLocalizedText. It stays null until the first load, and
		/// each load replaces it with a new, empty dictionary, so a failed load leaves only the
		/// pairs added before the failure.
		/// </summary>
		private Dictionary<string, string> localizedText;
		/// <summary>
		/// Raised only after LoadLocalizedText finishes without throwing. It is also raised when
		/// the resource is missing or empty, so true means loading ran, not that any text exists.
		/// </summary>
		private bool isReady = false;

		/// <summary>
		/// Returned by GetLocalizedValue for any key absent from the table, so a missing
		/// translation shows on screen as this text instead of causing an exception.
		/// </summary>
		private string missingTextString = "Localized text not found";

		#region TUTORIALS DEPRECATED
		/// <summary>
		/// Lookup keys: each constant's value, not its name, must match a key in the JSON resource.
		/// In this block every value keeps the KEY_ prefix of its name.
		/// </summary>
		public const string KEY_TUT_MIRROR = "KEY_TUT_MIRROR";
		public const string KEY_TUT_REFLECT = "KEY_TUT_REFLECT";
		public const string KEY_TUT_POST0 = "KEY_TUT_POST0";
		public const string KEY_TUT_TAP = "KEY_TUT_TAP";
		public const string KEY_TUT_MOVES = "KEY_TUT_MOVES";
		public const string KEY_TUT_POST1 = "KEY_TUT_POST1";
		public const string KEY_TUT_HORIZ = "KEY_TUT_HORIZ";
		public const string KEY_TUT_BOSS_INTRO = "KEY_TUT_BOSS_INTRO";
		public const string KEY_TUT_BOSS = "KEY_TUT_BOSS";
		public const string KEY_TUT_POST2 = "KEY_TUT_POST2";
		public const string KEY_TUT_COMPLEX = "KEY_TUT_COMPLEX";
		public const string KEY_TUT_POST3 = "KEY_TUT_POST3";
		public const string KEY_TUT_POST4 = "KEY_TUT_POST4";
		public const string KEY_TUT_ANYWHERE_MIRROR = "KEY_TUT_ANYWHERE_MIRROR";
		public const string KEY_TUT_POST5 = "KEY_TUT_POST5";
		public const string KEY_TUT_MORE_MIRROR = "KEY_TUT_MORE_MIRROR";
		public const string KEY_TUT_MORE_REFLECT = "KEY_TUT_MORE_REFLECT";
		public const string KEY_TUT_POST6 = "KEY_TUT_POST6";
		public const string KEY_TUT_REFLECT_REFLECT = "KEY_TUT_REFLECT_REFLECT";
		public const string KEY_TUT_POST7 = "KEY_TUT_POST7";
		public const string KEY_TUT_NO_MOVES = "KEY_TUT_NO_MOVES";
		public const string KEY_TUT_TRY_AGAIN0 = "KEY_TUT_TRY_AGAIN0";
		public const string KEY_TUT_TRY_AGAIN1 = "KEY_TUT_TRY_AGAIN1";
		#endregion

		/// <summary>
		/// Here the names carry a KEY_ prefix but the values do not. For example, KEY_TUT_RULE
		/// looks up TUT_RULE, so the resource must use the unprefixed form.
		/// </summary>
		public const string KEY_TUT_RULE = "TUT_RULE";
		public const string KEY_TUT_GOAL = "TUT_GOAL";
		public const string KEY_TUT_AFTER_WIN = "TUT_AFTER_WIN";
		public const string KEY_TUT_NO_LINE_NO_REFLECT = "TUT_NO_LINE_NO_REFLECT";
		public const string KEY_TUT_SEVERAL_REFLECTION = "TUT_SEVERAL_REFLECTION";
		public const string KEY_TUT_REFLECT_REFLECTIONS = "TUT_REFLECT_REFLECTIONS";
		public const string KEY_TUT_ON_YOUR_OWN = "TUT_ON_YOUR_OWN";
		public const string KEY_TUT_LIMITED_SQUARES = "TUT_LIMITED_SQUARES";

		/// <summary>
		/// Naming is mixed in this group. Most values drop the KEY_ prefix, but
		/// KEY_MESSAGE_BOX_IAP_SUCCESSFULL, KEY_IAP_RESTORED_SUCCESSFULL, KEY_SHARE_TITLE and
		/// KEY_SHARE_BODY keep it, and the last three constants have no prefix in either name or
		/// value. Check the value before adding a resource entry.
		/// </summary>
		public const string KEY_HINT_SHOP_RAN_OUT = "HINT_SHOP_RAN_OUT";
		public const string KEY_HINT_SHOP_HINTS = "HINT_SHOP_HINTS";
		public const string KEY_MESSAGE_BOX_IAP_WENT_WRONG = "MESSAGE_BOX_IAP_WENT_WRONG";
		public const string KEY_MESSAGE_BOX_ADS_NOT_AVAILABLE = "MESSAGE_BOX_ADS_NOT_AVAILABLE";
		public const string KEY_NO_ADS_SHOP_MESSAGE = "NO_ADS_SHOP_MESSAGE";
		public const string KEY_MESSAGE_BOX_IAP_SUCCESSFULL = "KEY_MESSAGE_BOX_IAP_SUCCESSFULL";
		public const string KEY_IAP_RESTORED_SUCCESSFULL = "KEY_IAP_RESTORED_SUCCESSFULL";
		public const string KEY_NO_ADS_SHOP_MAYBE_LATER = "NO_ADS_SHOP_MAYBE_LATER";
		public const string KEY_NO_ADS_SHOP_NO_THANKS = "NO_ADS_SHOP_NO_THANKS";
		public const string KEY_MESSAGE_BOX_OK = "MESSAGE_BOX_OK";
		public const string KEY_HINT_SHOP_WATCH_VIDEO = "HINT_SHOP_WATCH_VIDEO";
		public const string KEY_EXIT_CONFIRMATION_MESSAGE = "EXIT_CONFIRMATION_MESSAGE";
		public const string KEY_LOCAL_NOTI_MESSAGE = "LOCAL_NOTI_MESSAGE";
		public const string KEY_SHARE_TITLE = "KEY_SHARE_TITLE";
		public const string KEY_SHARE_BODY = "KEY_SHARE_BODY";
		public const string LOCAL_NOTI_REWARD_HINT = "LOCAL_NOTI_REWARD_HINT";
		public const string LOCAL_NOTI_REWARD_SURPRIZE = "LOCAL_NOTI_REWARD_SURPRIZE";
		public const string GENERAL_ERROR = "GENERAL_ERROR";

		/// <summary>
		/// The value keeps the KEY_ prefix, so the resource entry must be written with it.
		/// </summary>
		public const string KEY_FAST_LEVEL = "KEY_FAST_LEVEL";

		/// <summary>
		/// Optional layout targets that Awake shifts per language. Each one is checked before use,
		/// so leaving one unassigned just skips its shift.
		/// </summary>
		public RectTransform headphonePanel;
		public RectTransform oneHintText;
		public RectTransform pianoTransform;
		public RectTransform panFluteTransform;
		public RectTransform santurTransform;
		public RectTransform bellsTransform;
		public RectTransform hangDrumTransform;
		public RectTransform whistleTransform;
		public RectTransform guitarTransform;
		/// <summary>
		/// Receives error reports from both catch blocks. It is used there without a null check, so
		/// it must be assigned in the inspector.
		/// </summary>
		public ErrorController errorController;

		/// <summary>
		/// Chooses the Language according to whatever language the user chooses. In editor, always chooses english
		/// </summary>
		void Awake()
		{
			try
			{
				// The first instance to wake claims the static slot, and a later one leaves it
				// untouched.
				if (instance == null)
				{
					instance = this;
				}
				else if (instance != this)
				{
					// Destroy does not end this method, so a duplicate still applies the layout
					// shifts below to its own references and loads its own table before it is
					// removed.
					Destroy(gameObject);
				}

				// Every branch below assigns fileName, which names a text asset under a
				// Resources/Localization folder.
				string fileName;
				// Outside the editor the device language decides. Inside the editor the else
				// branch always picks English, so the per-language layout shifts can only be seen
				// in a device build.
				if (!Application.isEditor) // select according to current language
				{
					// Matches on the language code returned by PreciseLocale.GetLanguage. Each
					// case picks a resource name, sets the two shared GameData flags that other
					// code reads, and moves UI elements by fixed x offsets.
					switch (PreciseLocale.GetLanguage())
					{
						// Right-to-left case. Besides the flag, the first two children of
						// headphonePanel are placed at fixed positions, child 0 at x 232 and child
						// 1 at x -296, and child 1's Text is right-aligned. This needs at least
						// two children with a Text on the second; otherwise the throw lands in the
						// outer catch, which skips the remaining shifts of this case and loads
						// English with IsRTL cleared.
						case "ar":
							fileName = "arabic";
							GameData.IsRTL = true;
							GameData.IsRussian = false;
							if (headphonePanel)
							{
								headphonePanel.transform.GetChild(0).GetComponent<RectTransform>().localPosition = new Vector3(232, -842, 0);
								headphonePanel.transform.GetChild(1).GetComponent<RectTransform>().localPosition = new Vector3(-296, -846, 0);
								headphonePanel.transform.GetChild(1).GetComponent<Text>().alignment = TextAnchor.MiddleRight;
							}
							if (pianoTransform)
							{
								// Offsets are added to the current x, not assigned, so every run
								// of Awake moves the element again. For example, a piano element
								// at x 100 ends at 121 after one run and at 142 after two.
								pianoTransform.localPosition = new Vector3(pianoTransform.localPosition.x + 21, pianoTransform.localPosition.y, pianoTransform.localPosition.z);
							}
							if (panFluteTransform)
							{
								panFluteTransform.localPosition = new Vector3(panFluteTransform.localPosition.x + 32, panFluteTransform.localPosition.y, panFluteTransform.localPosition.z);
							}
							if (santurTransform)
							{
								santurTransform.localPosition = new Vector3(santurTransform.localPosition.x + 21, santurTransform.localPosition.y, santurTransform.localPosition.z);
							}
							if (hangDrumTransform)
							{
								hangDrumTransform.localPosition = new Vector3(hangDrumTransform.localPosition.x + 25, hangDrumTransform.localPosition.y, hangDrumTransform.localPosition.z);
							}
							if (whistleTransform)
							{
								whistleTransform.localPosition = new Vector3(whistleTransform.localPosition.x + 40, whistleTransform.localPosition.y, whistleTransform.localPosition.z);
							}
							break;
						// Unlike the right-to-left cases, here headphonePanel itself is moved, 120
						// units right of where it sits, while its children stay put.
						case "zh":
							fileName = "chinese";
							GameData.IsRTL = false;
							GameData.IsRussian = false;
							if (headphonePanel)
							{
								headphonePanel.localPosition = new Vector3(headphonePanel.localPosition.x + 120, headphonePanel.localPosition.y, headphonePanel.localPosition.z);
							}
							if (pianoTransform)
							{
								pianoTransform.localPosition = new Vector3(pianoTransform.localPosition.x + 10, pianoTransform.localPosition.y, pianoTransform.localPosition.z);
							}
							if (panFluteTransform)
							{
								panFluteTransform.localPosition = new Vector3(panFluteTransform.localPosition.x + 50, panFluteTransform.localPosition.y, panFluteTransform.localPosition.z);
							}
							if (hangDrumTransform)
							{
								hangDrumTransform.localPosition = new Vector3(hangDrumTransform.localPosition.x + 40, hangDrumTransform.localPosition.y, hangDrumTransform.localPosition.z);
							}
							if (whistleTransform)
							{
								whistleTransform.localPosition = new Vector3(whistleTransform.localPosition.x + 70, whistleTransform.localPosition.y, whistleTransform.localPosition.z);
							}
							break;
						case "da":
							fileName = "danish";
							GameData.IsRTL = false;
							GameData.IsRussian = false;
							if (headphonePanel)
							{
								headphonePanel.localPosition = new Vector3(headphonePanel.localPosition.x - 20, headphonePanel.localPosition.y, headphonePanel.localPosition.z);
							}
							if (pianoTransform)
							{
								pianoTransform.localPosition = new Vector3(pianoTransform.localPosition.x - 15, pianoTransform.localPosition.y, pianoTransform.localPosition.z);
							}
							if (bellsTransform)
							{
								bellsTransform.localPosition = new Vector3(bellsTransform.localPosition.x - 15, bellsTransform.localPosition.y, bellsTransform.localPosition.z);
							}
							if (hangDrumTransform)
							{
								hangDrumTransform.localPosition = new Vector3(hangDrumTransform.localPosition.x - 5, hangDrumTransform.localPosition.y, hangDrumTransform.localPosition.z);
							}
							if (whistleTransform)
							{
								whistleTransform.localPosition = new Vector3(whistleTransform.localPosition.x + 35, whistleTransform.localPosition.y, whistleTransform.localPosition.z);
							}
							break;
						case "nl":
							fileName = "dutch";
							GameData.IsRTL = false;
							GameData.IsRussian = false;
							if (headphonePanel)
							{
								headphonePanel.localPosition = new Vector3(headphonePanel.localPosition.x - 20, headphonePanel.localPosition.y, headphonePanel.localPosition.z);
							}
							if (panFluteTransform)
							{
								panFluteTransform.localPosition = new Vector3(panFluteTransform.localPosition.x + 12, panFluteTransform.localPosition.y, panFluteTransform.localPosition.z);
							}
							if (bellsTransform)
							{
								bellsTransform.localPosition = new Vector3(bellsTransform.localPosition.x - 15, bellsTransform.localPosition.y, bellsTransform.localPosition.z);
							}
							if (hangDrumTransform)
							{
								hangDrumTransform.localPosition = new Vector3(hangDrumTransform.localPosition.x - 10, hangDrumTransform.localPosition.y, hangDrumTransform.localPosition.z);
							}
							if (whistleTransform)
							{
								whistleTransform.localPosition = new Vector3(whistleTransform.localPosition.x + 20, whistleTransform.localPosition.y, whistleTransform.localPosition.z);
							}
							if (guitarTransform)
							{
								guitarTransform.localPosition = new Vector3(guitarTransform.localPosition.x - 10, guitarTransform.localPosition.y, guitarTransform.localPosition.z);
							}
							break;
						case "fi":
							fileName = "finnish";
							GameData.IsRTL = false;
							GameData.IsRussian = false;
							if (headphonePanel)
							{
								headphonePanel.localPosition = new Vector3(headphonePanel.localPosition.x - 60, headphonePanel.localPosition.y, headphonePanel.localPosition.z);
							}
							if (bellsTransform)
							{
								bellsTransform.localPosition = new Vector3(bellsTransform.localPosition.x - 25, bellsTransform.localPosition.y, bellsTransform.localPosition.z);
							}
							if (whistleTransform)
							{
								whistleTransform.localPosition = new Vector3(whistleTransform.localPosition.x + 50, whistleTransform.localPosition.y, whistleTransform.localPosition.z);
							}
							if (guitarTransform)
							{
								guitarTransform.localPosition = new Vector3(guitarTransform.localPosition.x - 10, guitarTransform.localPosition.y, guitarTransform.localPosition.z);
							}
							break;
						case "fr":
							fileName = "french";
							GameData.IsRTL = false;
							GameData.IsRussian = false;
							if (headphonePanel)
							{
								headphonePanel.localPosition = new Vector3(headphonePanel.localPosition.x - 80, headphonePanel.localPosition.y, headphonePanel.localPosition.z);
							}
							if (oneHintText)
							{
								// oneHintText is placed absolutely: x becomes -150 and z is reset
								// to 0 whatever they were before, so repeating this is harmless,
								// unlike the relative shifts around it.
								oneHintText.localPosition = new Vector3(-150, oneHintText.localPosition.y, 0);
							}
							if (pianoTransform)
							{
								pianoTransform.localPosition = new Vector3(pianoTransform.localPosition.x - 10, pianoTransform.localPosition.y, pianoTransform.localPosition.z);
							}
							if (santurTransform)
							{
								santurTransform.localPosition = new Vector3(santurTransform.localPosition.x - 20, santurTransform.localPosition.y, santurTransform.localPosition.z);
							}
							if (bellsTransform)
							{
								bellsTransform.localPosition = new Vector3(bellsTransform.localPosition.x - 40, bellsTransform.localPosition.y, bellsTransform.localPosition.z);
							}
							if (whistleTransform)
							{
								whistleTransform.localPosition = new Vector3(whistleTransform.localPosition.x + 35, whistleTransform.localPosition.y, whistleTransform.localPosition.z);
							}
							if (guitarTransform)
							{
								guitarTransform.localPosition = new Vector3(guitarTransform.localPosition.x - 15, guitarTransform.localPosition.y, guitarTransform.localPosition.z);
							}
							break;
						case "de":
							fileName = "german";
							GameData.IsRTL = false;
							GameData.IsRussian = false;
							if (oneHintText)
							{
								oneHintText.localPosition = new Vector3(-100, oneHintText.localPosition.y, 0);
							}
							if (pianoTransform)
							{
								pianoTransform.localPosition = new Vector3(pianoTransform.localPosition.x - 20, pianoTransform.localPosition.y, pianoTransform.localPosition.z);
							}
							if (bellsTransform)
							{
								bellsTransform.localPosition = new Vector3(bellsTransform.localPosition.x - 35, bellsTransform.localPosition.y, bellsTransform.localPosition.z);
							}
							if (whistleTransform)
							{
								whistleTransform.localPosition = new Vector3(whistleTransform.localPosition.x + 20, whistleTransform.localPosition.y, whistleTransform.localPosition.z);
							}
							if (guitarTransform)
							{
								guitarTransform.localPosition = new Vector3(guitarTransform.localPosition.x - 10, guitarTransform.localPosition.y, guitarTransform.localPosition.z);
							}
							break;
						case "it":
							fileName = "italian";
							GameData.IsRTL = false;
							GameData.IsRussian = false;
							if (headphonePanel)
							{
								headphonePanel.localPosition = new Vector3(headphonePanel.localPosition.x - 60, headphonePanel.localPosition.y, headphonePanel.localPosition.z);
							}
							if (oneHintText)
							{
								oneHintText.localPosition = new Vector3(-50, oneHintText.localPosition.y, 0);
							}
							if (pianoTransform)
							{
								pianoTransform.localPosition = new Vector3(pianoTransform.localPosition.x - 40, pianoTransform.localPosition.y, pianoTransform.localPosition.z);
							}
							if (bellsTransform)
							{
								bellsTransform.localPosition = new Vector3(bellsTransform.localPosition.x - 50, bellsTransform.localPosition.y, bellsTransform.localPosition.z);
							}
							if (whistleTransform)
							{
								whistleTransform.localPosition = new Vector3(whistleTransform.localPosition.x + 20, whistleTransform.localPosition.y, whistleTransform.localPosition.z);
							}
							if (guitarTransform)
							{
								guitarTransform.localPosition = new Vector3(guitarTransform.localPosition.x - 30, guitarTransform.localPosition.y, guitarTransform.localPosition.z);
							}
							break;
						case "ja":
							fileName = "japanese";
							GameData.IsRTL = false;
							GameData.IsRussian = false;
							if (headphonePanel)
							{
								headphonePanel.localPosition = new Vector3(headphonePanel.localPosition.x - 50, headphonePanel.localPosition.y, headphonePanel.localPosition.z);
							}
							if (pianoTransform)
							{
								pianoTransform.localPosition = new Vector3(pianoTransform.localPosition.x - 5, pianoTransform.localPosition.y, pianoTransform.localPosition.z);
							}
							if (santurTransform)
							{
								santurTransform.localPosition = new Vector3(santurTransform.localPosition.x - 5, santurTransform.localPosition.y, santurTransform.localPosition.z);
							}
							break;
						case "ko":
							fileName = "korean";
							GameData.IsRTL = false;
							GameData.IsRussian = false;
							if (headphonePanel)
							{
								headphonePanel.localPosition = new Vector3(headphonePanel.localPosition.x + 20, headphonePanel.localPosition.y, headphonePanel.localPosition.z);
							}
							if (pianoTransform)
							{
								pianoTransform.localPosition = new Vector3(pianoTransform.localPosition.x - 10, pianoTransform.localPosition.y, pianoTransform.localPosition.z);
							}
							if (bellsTransform)
							{
								bellsTransform.localPosition = new Vector3(bellsTransform.localPosition.x - 20, bellsTransform.localPosition.y, bellsTransform.localPosition.z);
							}
							if (whistleTransform)
							{
								whistleTransform.localPosition = new Vector3(whistleTransform.localPosition.x + 30, whistleTransform.localPosition.y, whistleTransform.localPosition.z);
							}
							break;
						// Uses the same child layout as Arabic, plus a relative 50-unit shift of
						// the panel itself. The child positions are absolute, but the panel shift
						// adds up if Awake runs again.
						case "fa":
							fileName = "persian";
							GameData.IsRTL = true;
							GameData.IsRussian = false;
							if (headphonePanel)
							{
								headphonePanel.transform.GetChild(0).GetComponent<RectTransform>().localPosition = new Vector3(232, -842, 0);
								headphonePanel.transform.GetChild(1).GetComponent<RectTransform>().localPosition = new Vector3(-296, -846, 0);
								headphonePanel.transform.GetChild(1).GetComponent<Text>().alignment = TextAnchor.MiddleRight;
								headphonePanel.localPosition = new Vector3(headphonePanel.localPosition.x + 50, headphonePanel.localPosition.y, headphonePanel.localPosition.z);
							}
							if (pianoTransform)
							{
								pianoTransform.localPosition = new Vector3(pianoTransform.localPosition.x + 30, pianoTransform.localPosition.y, pianoTransform.localPosition.z);
							}
							if (panFluteTransform)
							{
								panFluteTransform.localPosition = new Vector3(panFluteTransform.localPosition.x + 40, panFluteTransform.localPosition.y, panFluteTransform.localPosition.z);
							}
							if (santurTransform)
							{
								santurTransform.localPosition = new Vector3(santurTransform.localPosition.x + 30, santurTransform.localPosition.y, santurTransform.localPosition.z);
							}
							if (bellsTransform)
							{
								bellsTransform.localPosition = new Vector3(bellsTransform.localPosition.x + 20, bellsTransform.localPosition.y, bellsTransform.localPosition.z);
							}
							if (hangDrumTransform)
							{
								hangDrumTransform.localPosition = new Vector3(hangDrumTransform.localPosition.x + 30, hangDrumTransform.localPosition.y, hangDrumTransform.localPosition.z);
							}
							if (whistleTransform)
							{
								whistleTransform.localPosition = new Vector3(whistleTransform.localPosition.x + 60, whistleTransform.localPosition.y, whistleTransform.localPosition.z);
							}
							break;
						case "pt":
							// Portuguese splits on region. Only "BR" selects the brazil resource
							// and its own offsets; any other region value gets the portuguese
							// resource.
							if (PreciseLocale.GetRegion() == "BR")
							{
								fileName = "brazil";
								GameData.IsRTL = false;
								GameData.IsRussian = false;
								if (headphonePanel)
								{
									headphonePanel.localPosition = new Vector3(headphonePanel.localPosition.x - 130, headphonePanel.localPosition.y, headphonePanel.localPosition.z);
								}
								if (santurTransform)
								{
									santurTransform.localPosition = new Vector3(santurTransform.localPosition.x - 15, santurTransform.localPosition.y, santurTransform.localPosition.z);
								}
								if (bellsTransform)
								{
									bellsTransform.localPosition = new Vector3(bellsTransform.localPosition.x - 15, bellsTransform.localPosition.y, bellsTransform.localPosition.z);
								}
								if (hangDrumTransform)
								{
									hangDrumTransform.localPosition = new Vector3(hangDrumTransform.localPosition.x + 40, hangDrumTransform.localPosition.y, hangDrumTransform.localPosition.z);
								}
								if (whistleTransform)
								{
									whistleTransform.localPosition = new Vector3(whistleTransform.localPosition.x + 40, whistleTransform.localPosition.y, whistleTransform.localPosition.z);
								}
								if (guitarTransform)
								{
									guitarTransform.localPosition = new Vector3(guitarTransform.localPosition.x - 10, guitarTransform.localPosition.y, guitarTransform.localPosition.z);
								}
							}
							else
							{
								fileName = "portuguese";
								GameData.IsRTL = false;
								GameData.IsRussian = false;
								if (headphonePanel)
								{
									headphonePanel.localPosition = new Vector3(headphonePanel.localPosition.x - 60, headphonePanel.localPosition.y, headphonePanel.localPosition.z);
								}
								if (bellsTransform)
								{
									bellsTransform.localPosition = new Vector3(bellsTransform.localPosition.x - 20, bellsTransform.localPosition.y, bellsTransform.localPosition.z);
								}
								if (hangDrumTransform)
								{
									hangDrumTransform.localPosition = new Vector3(hangDrumTransform.localPosition.x + 40, hangDrumTransform.localPosition.y, hangDrumTransform.localPosition.z);
								}
								if (whistleTransform)
								{
									whistleTransform.localPosition = new Vector3(whistleTransform.localPosition.x + 40, whistleTransform.localPosition.y, whistleTransform.localPosition.z);
								}
							}
							break;
						case "ru":
							fileName = "russian";
							GameData.IsRTL = false;
							// The only case that sets IsRussian. Every other branch, including the
							// editor and exception fallbacks, clears it.
							GameData.IsRussian = true;
							if (headphonePanel)
							{
								headphonePanel.localPosition = new Vector3(headphonePanel.localPosition.x - 90, headphonePanel.localPosition.y, headphonePanel.localPosition.z);
							}
							if (oneHintText)
							{
								oneHintText.localPosition = new Vector3(-80, oneHintText.localPosition.y, 0);
							}
							if (pianoTransform)
							{
								pianoTransform.localPosition = new Vector3(pianoTransform.localPosition.x - 40, pianoTransform.localPosition.y, pianoTransform.localPosition.z);
							}
							if (panFluteTransform)
							{
								panFluteTransform.localPosition = new Vector3(panFluteTransform.localPosition.x + 20, panFluteTransform.localPosition.y, panFluteTransform.localPosition.z);
							}
							if (santurTransform)
							{
								santurTransform.localPosition = new Vector3(santurTransform.localPosition.x - 10, santurTransform.localPosition.y, santurTransform.localPosition.z);
							}
							if (bellsTransform)
							{
								bellsTransform.localPosition = new Vector3(bellsTransform.localPosition.x - 50, bellsTransform.localPosition.y, bellsTransform.localPosition.z);
							}
							if (guitarTransform)
							{
								guitarTransform.localPosition = new Vector3(guitarTransform.localPosition.x - 15, guitarTransform.localPosition.y, guitarTransform.localPosition.z);
							}
							break;
						case "es":
							fileName = "spanish";
							GameData.IsRTL = false;
							GameData.IsRussian = false;
							if (headphonePanel)
							{
								headphonePanel.localPosition = new Vector3(headphonePanel.localPosition.x - 20, headphonePanel.localPosition.y, headphonePanel.localPosition.z);
							}
							if (bellsTransform)
							{
								bellsTransform.localPosition = new Vector3(bellsTransform.localPosition.x - 50, bellsTransform.localPosition.y, bellsTransform.localPosition.z);
							}
							if (whistleTransform)
							{
								whistleTransform.localPosition = new Vector3(whistleTransform.localPosition.x + 35, whistleTransform.localPosition.y, whistleTransform.localPosition.z);
							}
							if (guitarTransform)
							{
								guitarTransform.localPosition = new Vector3(guitarTransform.localPosition.x - 30, guitarTransform.localPosition.y, guitarTransform.localPosition.z);
							}

							break;
						case "tr":
							fileName = "turkish";
							GameData.IsRTL = false;
							GameData.IsRussian = false;
							if (headphonePanel)
							{
								headphonePanel.localPosition = new Vector3(headphonePanel.localPosition.x + 20, headphonePanel.localPosition.y, headphonePanel.localPosition.z);
							}
							if (pianoTransform)
							{
								pianoTransform.localPosition = new Vector3(pianoTransform.localPosition.x - 15, pianoTransform.localPosition.y, pianoTransform.localPosition.z);
							}
							if (whistleTransform)
							{
								whistleTransform.localPosition = new Vector3(whistleTransform.localPosition.x + 55, whistleTransform.localPosition.y, whistleTransform.localPosition.z);
							}

							break;
						// Any language not listed loads English and moves nothing, leaving the UI
						// at its authored positions.
						default:
							fileName = "english";
							GameData.IsRTL = false;
							GameData.IsRussian = false;
							break;
					}
				}
				else
				{
					// Sets both flags the same way as the default case, but skips the language
					// query entirely.
					fileName = "english";
					GameData.IsRTL = false;
					GameData.IsRussian = false;
				}
				// Loading happens last, after the flags and layout are settled. LoadLocalizedText
				// catches its own exceptions, so a load failure is reported there as LM101 and
				// does not reach the catch below.
				LoadLocalizedText(fileName);
			}
			catch (Exception e)
			{
				// Reached from the layout code, for example a missing child under headphonePanel,
				// or from the locale queries. The error is reported as LM100, both flags are
				// cleared and English is loaded, while any offsets applied before the throw stay
				// in place.
				errorController.SubmitError("LM100:" + e.Message, false);
				GameData.IsRTL = false;
				GameData.IsRussian = false;
				LoadLocalizedText("english");
			}
		}

		/// <summary>
		/// Loads the localized text
		/// </summary>
		/// <param name="fileName">The file to load</param>
		private void LoadLocalizedText(string fileName)
		{
			try
			{
				// A fresh dictionary per call, so a second load discards the previous language
				// instead of merging with it.
				localizedText = new Dictionary<string, string>();
				// Resources.Load takes a path relative to a Resources folder, without extension,
				// so "french" resolves to the asset Localization/french.
				var filePath = Path.Combine("Localization", fileName);
				// Resources.Load returns null for a missing asset, and the as cast gives null if
				// the asset is not a TextAsset. Both cases, like empty text, end in the else
				// branch.
				TextAsset targetFile = Resources.Load(filePath) as TextAsset;
				
				if (targetFile != null && !string.IsNullOrEmpty(targetFile.text))
				{
					// JsonUtility maps the text onto LocalizationData, whose items array holds
					// entries with key and value fields, e.g.
					// {"items":[{"key":"MESSAGE_BOX_OK","value":"OK"}]}.
					LocalizationData loadedData = JsonUtility.FromJson<LocalizationData>(targetFile.text);
					
					for (int i = 0; i < loadedData.items.Length; i++)
					{
						// Add throws on a repeated key. The catch then reports LM101, isReady is
						// not raised by this call, and the table keeps only the entries before the
						// repeat.
						localizedText.Add(loadedData.items[i].key, loadedData.items[i].value);
					}
				}
				else
				{
					// Only logged: the table stays empty and isReady is still raised below, so
					// every later lookup returns missingTextString.
					Debug.LogError("Cannot find file!");
				}

				isReady = true;
			}
			catch (Exception e)
			{
				// Reports the failure as LM101 but does not retry with English, and isReady keeps
				// its earlier value, which is false on a first load.
				errorController.SubmitError("LM101:" + e.Message, false);
			}
		}

		/// <summary>
		/// Gets the corresponding value for the given key
		/// </summary>
		/// <param name="key">The key to retrieve data for</param>
		/// <returns>The corresponding data given the key</returns>
		public string GetLocalizedValue(string key)
		{
			// Starts from the fallback text and replaces it only on a hit. localizedText is null
			// until the first load, so calling this before Awake has run throws, and a null key
			// throws from ContainsKey.
			string result = missingTextString;
			
			if (localizedText.ContainsKey(key))
			{
				result = localizedText[key];
			}
			return result;
		}

		/// <summary>
		/// Checks if Localization Manager is ready
		/// </summary>
		/// <returns>Whether it's ready or not</returns>
		public bool GetIsReady()
		{
			// True once any load has finished without an exception, even one that found no
			// resource. Nothing in this class sets it back to false.
			return isReady;
		}
	}
}

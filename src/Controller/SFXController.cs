/*
 * Plays short interface sounds, most of them single piano notes taken from the MusicController
 * note bank, through a pool of AudioSources used in turn. Start builds the pool and fetches the
 * fixed clips. PlaySFX is the entry point: it checks the sound setting, stores the world number,
 * lets the swipe and hint selectors pick their clip for this call, and hands off to
 * PlayWithProperAudioSource. That method fills the next pooled source and advances a shared index,
 * except for the soft button sound, which uses the component's own AudioSource.
 */
using System;
using DataStoredOnDevice;
using UnityEngine;

namespace Controller
{
	public class SFXController : MonoBehaviour
	{
		public MusicController musicController;
		public ErrorController errorController;

		/// <summary>
		/// Sets the size of the pool built in Start and is the modulus for the round-robin index,
		/// so it must be at least 1 for any pooled sound to play.
		/// </summary>
		public int audioSourcesCount;

		//sfx
		public AudioClip[] Sfxs;
		/// <summary>
		/// Holds the mixer groups chosen by index for each sound in PlayWithProperAudioSource,
		/// which reads indices 0 to 9; Sfxs is read at indices 0 to 3.
		/// </summary>
		public UnityEngine.Audio.AudioMixerGroup[] Mixers;

		//swipe
		private int swipeCount;

		//chapter
		private int worldID;

		//audio sources and index
		private int currentAudioSource;
		/// <summary>
		/// Holds the pool filled in Start; currentAudioSource points at the next source to use and
		/// wraps to 0 after the last one.
		/// </summary>
		private AudioSource[] audioSources;

		//button soft
		[HideInInspector] public AudioSource buttonSoftAudioSource;

		//sounds
		private AudioClip swipe;
		private AudioClip chapterPicker, chapterLocked;
		private AudioClip successPanel, buttonSoft, toggleMenu, hint;

		//--------------------------Unity API Methods
		void Start()
		{
			//set button soft audio source
			buttonSoftAudioSource = GetComponent<AudioSource>();

			//set audio sources
			audioSources = new AudioSource[audioSourcesCount];
			// Each added source sits on this GameObject beside the one taken by GetComponent,
			// which stays reserved for the soft button. playOnAwake is cleared so the new sources
			// stay silent until a clip is set. The clips fetched after this loop index the note
			// bank dictionary outside any try, so those keys must exist when Start runs.
			for (int i = 0; i < audioSources.Length; i++)
			{
				audioSources[i] = gameObject.AddComponent<AudioSource>();
				audioSources[i].playOnAwake = false;
			}

			//select chapter picker
			chapterPicker = musicController
                .NoteBankPiano_Dic[
                    musicController.getDicKeyNoteBank(NoteName.B.ToString(), "5", NoteType.Normal.ToString())]
                .AudioClip;
			//select chapter locked
			chapterLocked = musicController
                .NoteBankPiano_Dic[
                    musicController.getDicKeyNoteBank(NoteName.ASharp.ToString(), "4", NoteType.Normal.ToString())]
                .AudioClip;
			//select success panel
			successPanel = musicController
                .NoteBankPiano_Dic[
                    musicController.getDicKeyNoteBank(NoteName.FSharp.ToString(), "4", NoteType.Normal.ToString())]
                .AudioClip;
			//select button soft
			buttonSoft = musicController
                .NoteBankPiano_Dic[
                    musicController.getDicKeyNoteBank(NoteName.GSharp.ToString(), "5", NoteType.Normal.ToString())]
                .AudioClip;
			//select toggle menu
			toggleMenu = musicController
                .NoteBankPiano_Dic[
                    musicController.getDicKeyNoteBank(NoteName.DSharp.ToString(), "5", NoteType.Reversed.ToString())]
                .AudioClip;
		}

		//-------------------------Methods
		public void PlaySFX(SFX sound, int _worldID = 1)
		{
			// Any exception raised here or in the helpers is caught and reported under its own
			// code, so a missing clip or mixer group does not reach the caller.
			try
			{
				//if sound is off do not play anything
				if (DataStoredOnDevice.GameData.SoundOn == false)
				{
					// Returning before worldID is stored leaves the previous world in place while
					// sound is off.
					return;
				}

				//set world id
				worldID = _worldID;

				// Only swipe and hint pick a new clip on each call; every other case plays a clip
				// fixed in Start or taken from Sfxs.
				switch (sound)
				{
					case SFX.Swipe:
						//select swipe
						SelectSwipeSound();
						//request to play
						PlayWithProperAudioSource(SFX.Swipe);
						break;
					case SFX.ChapterPicker:
						//request to play
						PlayWithProperAudioSource(SFX.ChapterPicker);
						break;
					case SFX.ChapterLocked:
						//request to play
						PlayWithProperAudioSource(SFX.ChapterLocked);
						break;
					case SFX.SuccessPanel:
						//request to play
						PlayWithProperAudioSource(SFX.SuccessPanel);
						break;
					case SFX.ButtonSoft:
						//request to play
						PlayWithProperAudioSource(SFX.ButtonSoft);
						break;
					case SFX.Hint:
						//select hint
						SelectHintSound();
						//request to play
						PlayWithProperAudioSource(SFX.Hint);
						break;
					case SFX.ToggleMenu:
						//request to play
						PlayWithProperAudioSource(SFX.ToggleMenu);
						break;
					case SFX.Refresh:
						//request to play
						PlayWithProperAudioSource(SFX.Refresh);
						break;
					case SFX.FastModeCorrectBlock:
						//request to play
						PlayWithProperAudioSource(SFX.FastModeCorrectBlock);
						break;
					case SFX.FastModeWrongBlock:
						//request to play
						PlayWithProperAudioSource(SFX.FastModeWrongBlock);
						break;
					case SFX.AddedTime:
						//request to play
						PlayWithProperAudioSource(SFX.AddedTime);
						break;
					case SFX.Countdown:
						//request to play
						PlayWithProperAudioSource(SFX.Countdown);
						break;
				}
			}
			catch(Exception e)
			{
				errorController.SubmitError("SFXC100:" + e.Message, false);
			}
		}
		
		

		//-------------------------SFX
		private NoteName NotePicker()
		{
			// Maps the stored world number to the hint note. Worlds 3, 7, 8 and 16 give A, and
			// worlds 4, 6, 12, 20, 21 and 24 give A sharp. Any other world, such as the default 1
			// from PlaySFX, gives B.
			switch (worldID)
			{
				case 3:
					return NoteName.A;

				case 4:
				case 6:
				case 12:
				case 20:
				case 21:
				case 24:
					return NoteName.ASharp;

				case 7:
				case 8:
				case 16:
					return NoteName.A;

				default:
					return NoteName.B;
			}
		}

		private void SelectSwipeSound()
		{
			try
			{
				NoteName note;
				int octave;

				// swipeCount walks a fixed 16-step melody, all in octave 4: the first swipe plays
				// C, the second E, and the seventeenth starts over at C. The counter advances
				// before the clip lookup, so a failed lookup still moves to the next step and
				// keeps the previous swipe clip.
				switch (swipeCount)
				{
					case 0:
						note = NoteName.C;
						octave = 4;
						break;

					case 1:
						note = NoteName.E;
						octave = 4;
						break;

					case 2:
						note = NoteName.F;
						octave = 4;
						break;

					case 3:
						note = NoteName.G;
						octave = 4;
						break;

					case 4:
						note = NoteName.D;
						octave = 4;
						break;

					case 5:
						note = NoteName.F;
						octave = 4;
						break;

					case 6:
						note = NoteName.G;
						octave = 4;
						break;

					case 7:
						note = NoteName.A;
						octave = 4;
						break;

					case 8:
						note = NoteName.E;
						octave = 4;
						break;

					case 9:
						note = NoteName.G;
						octave = 4;
						break;

					case 10:
						note = NoteName.A;
						octave = 4;
						break;

					case 11:
						note = NoteName.D;
						octave = 4;
						break;

					case 12:
						note = NoteName.B;
						octave = 4;
						break;

					case 13:
						note = NoteName.G;
						octave = 4;
						break;

					case 14:
						note = NoteName.D;
						octave = 4;
						break;

					case 15:
						note = NoteName.A;
						octave = 4;
						break;

					default:
						note = NoteName.B;
						octave = 4;
						break;
				}

				//update count
				swipeCount = (swipeCount + 1) % 16;

				//select audio clip
				swipe = musicController
					.NoteBankPiano_Dic[
						musicController.getDicKeyNoteBank(note.ToString(), octave.ToString(), NoteType.Reversed
							.ToString())]
					.AudioClip;
			}
			catch (Exception e)
			{
				errorController.SubmitError("SFXC110:" + e.Message, false);
			}
		}

		/// <summary>
		/// Stores the octave 5, normal-type piano note for the current world in hint, which the
		/// following Hint playback reads.
		/// </summary>
		private void SelectHintSound()
		{
			try
			{
				hint = musicController
					.NoteBankPiano_Dic[
						musicController.getDicKeyNoteBank(NotePicker().ToString(), "5", NoteType.Normal.ToString())]
					.AudioClip;
			}
			catch (Exception e)
			{
				errorController.SubmitError("SFXC120:" + e.Message, false);
			}
		}

		/// <summary>
		/// Clip, mixer group and pitch are written on the current pooled source every time. Sources
		/// are reused and would otherwise keep the settings of an earlier sound, such as a random
		/// refresh pitch.
		/// </summary>
		private void PlayWithProperAudioSource(SFX sound)
		{
			try
			{
				switch (sound)
				{
					case SFX.Swipe:
						audioSources[currentAudioSource].clip = swipe;
						audioSources[currentAudioSource].outputAudioMixerGroup = Mixers[0];
						audioSources[currentAudioSource].pitch = 1;
						break;
					case SFX.ChapterPicker:
						audioSources[currentAudioSource].clip = chapterPicker;
						audioSources[currentAudioSource].outputAudioMixerGroup = Mixers[1];
						audioSources[currentAudioSource].pitch = 1;
						break;
					case SFX.ChapterLocked:
						audioSources[currentAudioSource].clip = chapterLocked;
						audioSources[currentAudioSource].outputAudioMixerGroup = Mixers[2];
						audioSources[currentAudioSource].pitch = 1;
						break;
					case SFX.SuccessPanel:
						audioSources[currentAudioSource].clip = successPanel;
						audioSources[currentAudioSource].outputAudioMixerGroup = Mixers[3];
						audioSources[currentAudioSource].pitch = 1;
						break;
					case SFX.ButtonSoft:
						// The soft button plays on its own source and leaves the pool index
						// untouched, so its playback never replaces a pooled sound.
						buttonSoftAudioSource.clip = buttonSoft;
						buttonSoftAudioSource.Play();
						break;
					case SFX.Hint:
						audioSources[currentAudioSource].clip = hint;
						audioSources[currentAudioSource].outputAudioMixerGroup = Mixers[4];
						audioSources[currentAudioSource].pitch = 1;
						break;
					case SFX.ToggleMenu:
						audioSources[currentAudioSource].clip = toggleMenu;
						audioSources[currentAudioSource].outputAudioMixerGroup = Mixers[5];
						audioSources[currentAudioSource].pitch = 1;
						break;
					case SFX.Refresh:
						audioSources[currentAudioSource].clip = Sfxs[0];
						audioSources[currentAudioSource].outputAudioMixerGroup = Mixers[6];
						audioSources[currentAudioSource].pitch = UnityEngine.Random.Range(0.8f, 1.1f);
						break;
					case SFX.FastModeCorrectBlock:
						audioSources[currentAudioSource].clip = Sfxs[1];
						audioSources[currentAudioSource].outputAudioMixerGroup = Mixers[7];
						// Range(0, 10) on ints yields 0 to 9. Values 0 to 6 give a pitch between
						// 0.4 and 0.6, about seven times in ten; values 7 to 9 give a pitch
						// between 0.6 and 0.8.
						if (UnityEngine.Random.Range(0, 10) <= 6)
						{
							audioSources[currentAudioSource].pitch = UnityEngine.Random.Range(0.4f, 0.6f);
						}
						else
						{
							audioSources[currentAudioSource].pitch = UnityEngine.Random.Range(0.6f, 0.8f);
						}

						break;
					case SFX.FastModeWrongBlock:
						audioSources[currentAudioSource].clip = Sfxs[2];
						audioSources[currentAudioSource].outputAudioMixerGroup = Mixers[8];
						audioSources[currentAudioSource].pitch = 1f;
						break;
					case SFX.AddedTime:
						audioSources[currentAudioSource].clip = Sfxs[3];
						audioSources[currentAudioSource].outputAudioMixerGroup = Mixers[9];
						audioSources[currentAudioSource].pitch = UnityEngine.Random.Range(0.6f, 0.7f);
						break;
					case SFX.Countdown:
						// Countdown reuses the chapter picker clip and its mixer group at pitch
						// 0.52, which plays it lower and slower.
						audioSources[currentAudioSource].clip = chapterPicker;
						audioSources[currentAudioSource].outputAudioMixerGroup = Mixers[1];
						audioSources[currentAudioSource].pitch = 0.52f;
						break;
				}

				if (sound != SFX.ButtonSoft)
				{
					// Play restarts the chosen source even if it is still sounding. With a pool of
					// 4, the fifth pooled sound reuses source 0 and cuts off whatever it was still
					// playing; the index then moves on.
					audioSources[currentAudioSource].Play();
					//update indexes
					currentAudioSource = (currentAudioSource + 1) % audioSourcesCount;
				}
			}
			catch (Exception e)
			{
				errorController.SubmitError("SFXC130:" + e.Message, false);
			}
		}
	}
}

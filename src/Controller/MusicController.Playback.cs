/*
 * Turns game events into notes. PlayMusic records the world and the event flags, then does one of
 * four things: it picks a pattern row and start index, plays the next note of that row, plays a
 * reversed copy of the previous note when a block is removed, or plays a two- or three-note chord
 * on a win. Each note is a clip looked up in a per-instrument bank by a key built from note name,
 * octave and type. That clip is played on the next audio source of a shared pool, in round-robin
 * order. patternRow, patternIndex and indexAudioSource are shared by all methods, so each call
 * continues where the last one stopped, while Update fades out flagged sources every frame.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

namespace Controller
{
    public partial class MusicController : MonoBehaviour
    {
        /// <summary>
        /// Runs once per frame and drives fades. For a flagged source, timeAdding grows by frame
        /// time up to 2 seconds, and volume follows initialVol times (1 - sqrt(t / 2)), a curve
        /// that drops fastest at the start. Example: at t = 0.5 the volume is half of initialVol;
        /// at t = 2 it reaches 0 and the flag is cleared, so the source is no longer touched.
        /// </summary>
        private void Update()
        {
            for (int i = 0; i < myAudioSources.Length; i++)
            {
                // Sources without the flag keep whatever volume a Play method last gave them.
                if (isDecreasingVol[i])
                {
                    timeAdding[i] += Time.deltaTime;
                    // Clamping to 2 before the volume is computed makes the last frame land
                    // exactly on zero rather than past it.
                    if (timeAdding[i] >= 2f)
                    {
                        timeAdding[i] = 2f;
                        isDecreasingVol[i] = false;
                    }

                    // The fade scales initialVol alone; the instrument factor applied in PlayNote
                    // is not part of this value.
                    myAudioSources[i].volume = initialVol - initialVol * Mathf.Pow(timeAdding[i] / 2f, 0.5f);
                }
            }
        }

        /// <summary>
        /// Builds the lookup key used by every note bank by joining the three parts with triple
        /// underscores; for example "A", "4" and "Reversed" give "A___4___Reversed". Callers pass
        /// enum ToString values, so a lookup only matches if the bank keys use the same spellings.
        /// </summary>
        public string getDicKeyNoteBank(string nameNote, string octave, string noteType)
        {
            return nameNote + "___" + octave + "___" + noteType;
        }

        /// <summary>
        /// Main entry point for each game event. It returns right away when sound is off, and the
        /// world and state fields are still not updated in that case. So after sound is turned back
        /// on, isWorldChanged is still based on the last world heard. isPlaced is true for a placed
        /// block and false for a removed one. isFinal marks the win of a P level's last step, the
        /// step pLevelFinalStep announced at its start.
        /// </summary>
        public void PlayMusic(int _worldID, MusicState _state, bool isPlaced, bool isPLevel, int stepBlocks = 0, bool pLevelFinalStep = false, bool isFinal = false)
        {
            // Everything below shares one try block, so an exception in any step ends this event
            // and is reported under MC100. Helpers that catch their own errors return normally,
            // and the switch carries on after them.
            try
            {
                if (!DataStoredOnDevice.GameData.SoundOn)
                    return;

                // The flag stays set until a Start event consumes it. Until then, During or Win
                // events for a new world read the new world's patterns with the previous
                // patternRow.
                if (worldID != _worldID)
                {
                    isWorldChanged = true;
                }

                // The fields are written before the switch because the Play and Choose helpers
                // read these fields, not the parameters.
                worldID = _worldID;
                state = _state;
                this.isPlaced = isPlaced;
                this.isPLevel = isPLevel;

                // The switch below does not read stepBlocks or isLastStep.
                this.stepBlocks = stepBlocks;

                // True when either flag is set; false only when both are false.
                isLastStep = pLevelFinalStep || isFinal;

                switch (state)
                {
                    // With a new world, all setup goes to InitializeWorldMusic. Otherwise a new
                    // row is drawn and then a start index within it. That order matters because
                    // ChooseStartIndex sizes its range from the row just chosen.
                    case MusicState.Start:
                        if (isWorldChanged)
                        {
                            InitializeWorldMusic();
                            isWorldChanged = false;
                        }
                        else
                        {
                            ChoosePattern();
                            ChooseStartIndex();
                        }

                        // Every state plays through the current instrument with its own volume
                        // constant; an instrument value not listed in the switch plays nothing.
                        switch (instrument)
                        {
                            case Instrument.Piano:
                                PlayNote(PianoNormalVol);
                                break;
                            case Instrument.Santur:
                                PlayNote(SanturNormalVol);
                                break;
                            case Instrument.PanFlute:
                                PlayNote(PanFluteNormalVol);
                                break;
                            case Instrument.Bells:
                                PlayNote(BellsNormalVol);
                                break;
                            case Instrument.HangDrum:
                                PlayNote(HangDrumNormalVol);
                                break;
                            case Instrument.Whistle:
                                PlayNote(WhistleNormalVol);
                                break;
                            case Instrument.Guitar:
                                PlayNote(GuitarNormalVol);
                                break;
                        }
                        break;
                    // Placing plays the next note and advances the index. Removing steps the index
                    // back and plays the reversed clip of that same entry, so alternating place
                    // and remove events move back and forth along the row.
                    case MusicState.During:
                        switch (instrument)
                        {
                            case Instrument.Piano:
                                if (isPlaced)
                                {
                                    PlayNote(PianoNormalVol);
                                }
                                else
                                {
                                    PlayReversedNote(PianoReversedVol);
                                }
                                break;
                            case Instrument.Santur:
                                if (isPlaced)
                                {
                                    PlayNote(SanturNormalVol);
                                }
                                else
                                {
                                    PlayReversedNote(SanturReversedVol);
                                }
                                break;
                            case Instrument.PanFlute:
                                if (isPlaced)
                                {
                                    PlayNote(PanFluteNormalVol);
                                }
                                else
                                {
                                    PlayReversedNote(PanFluteReversedVol);
                                }
                                break;
                            case Instrument.Bells:
                                if (isPlaced)
                                {
                                    PlayNote(BellsNormalVol);
                                }
                                else
                                {
                                    PlayReversedNote(BellsReversedVol);
                                }
                                break;
                            case Instrument.HangDrum:
                                if (isPlaced)
                                {
                                    PlayNote(HangDrumNormalVol);
                                }
                                else
                                {
                                    PlayReversedNote(HangDrumReversedVol);
                                }
                                break;
                            case Instrument.Whistle:
                                if (isPlaced)
                                {
                                    PlayNote(WhistleNormalVol);
                                }
                                else
                                {
                                    PlayReversedNote(WhistleReversedVol);
                                }
                                break;
                            case Instrument.Guitar:
                                if (isPlaced)
                                {
                                    PlayNote(GuitarNormalVol);
                                }
                                else
                                {
                                    PlayReversedNote(GuitarReversedVol);
                                }
                                break;
                        }
                        break;
                    // Reset rewinds to the row's start index and plays that note again, leaving
                    // the row and the instrument as they are.
                    case MusicState.Reset:
                        ResetPatternIndex();
                        switch (instrument)
                        {
                            case Instrument.Piano:
                                PlayNote(PianoNormalVol);
                                break;
                            case Instrument.Santur:
                                PlayNote(SanturNormalVol);
                                break;
                            case Instrument.PanFlute:
                                PlayNote(PanFluteNormalVol);
                                break;
                            case Instrument.Bells:
                                PlayNote(BellsNormalVol);
                                break;
                            case Instrument.HangDrum:
                                PlayNote(HangDrumNormalVol);
                                break;
                            case Instrument.Whistle:
                                PlayNote(WhistleNormalVol);
                                break;
                            case Instrument.Guitar:
                                PlayNote(GuitarNormalVol);
                                break;
                        }
                        break;

                    // The chord steps patternIndex back one entry before playing, so the win
                    // sounds the chord that belongs to the last forward note. _worldID here equals
                    // worldID, which was assigned above.
                    case MusicState.Win:
                        switch (instrument)
                        {
                            case Instrument.Piano:
                                MixChordVolume(_worldID, Instrument.Piano);
                                PlayChord(PianoChordVol);
                                break;
                            case Instrument.Santur:
                                MixChordVolume(_worldID, Instrument.Santur);
                                PlayChord(SanturChordVol);
                                break;
                            case Instrument.PanFlute:
                                MixChordVolume(_worldID, Instrument.PanFlute);
                                PlayChord(PanFluteChordVol);
                                break;
                            case Instrument.Bells:
                                MixChordVolume(_worldID, Instrument.Bells);
                                PlayChord(BellsChordVol);
                                break;
                            case Instrument.HangDrum:
                                MixChordVolume(_worldID, Instrument.HangDrum);
                                PlayChord(HangDrumChordVol);
                                break;
                            case Instrument.Whistle:
                                MixChordVolume(_worldID, Instrument.Whistle);
                                PlayChord(WhistleChordVol);
                                break;
                            case Instrument.Guitar:
                                MixChordVolume(_worldID, Instrument.Guitar);
                                PlayChord(GuitarChordVol);
                                break;
                        }
                        break;
                }


            }
            catch (Exception x)
            {
                // Every report in this file passes false as the second argument; the MC number
                // identifies which method failed.
                errorController.SubmitError("MC100:" + x.Message, false);
            }
        }

        /// <summary>
        /// Sets the active instrument and moves the audio mixer to a snapshot over 0.01 seconds, so
        /// the change is almost instant. It leaves the pattern row and indices alone, so the next
        /// note continues the same row with the new sound. An instrument with no matching case
        /// leaves both unchanged.
        /// </summary>
        public void SwitchInstrument(Instrument inst)
        {
            try
            {
                switch (inst)
                {
                    case Instrument.Piano:
                        instrument = Instrument.Piano;
                        PianoSnapshot.TransitionTo(0.01f);
                        break;
                    case Instrument.Santur:
                        instrument = Instrument.Santur;
                        SanturSnapshot.TransitionTo(0.01f);
                        break;
                    case Instrument.PanFlute:
                        instrument = Instrument.PanFlute;
                        PanFluteSnapshot.TransitionTo(0.01f);
                        break;
                    case Instrument.Bells:
                        instrument = Instrument.Bells;
                        PanFluteSnapshot.TransitionTo(0.01f);
                        break;
                    case Instrument.HangDrum:
                        instrument = Instrument.HangDrum;
                        PanFluteSnapshot.TransitionTo(0.01f);
                        break;
                    case Instrument.Whistle:
                        instrument = Instrument.Whistle;
                        PanFluteSnapshot.TransitionTo(0.01f);
                        break;
                    case Instrument.Guitar:
                        instrument = Instrument.Guitar;
                        PanFluteSnapshot.TransitionTo(0.01f);
                        break;
                }
            }
            catch (Exception x)
            {
                errorController.SubmitError("MC109:" + x.Message, false);
            }
        }


        /// <summary>
        /// Plays the entry at patternIndex in the current row, then advances both the source index
        /// and the pattern index. Entries are strings: the first character is the octave digit and
        /// the rest is a NoteName member name. A bad digit or unknown name throws and is reported
        /// as MC101. Both indices are then left unchanged, so the same entry is tried again on the
        /// next call.
        /// </summary>
        private void PlayNote(float volume)
        {
            try
            {
                notePlayed = patternWorld[worldID][patternRow][patternIndex];
                // Only one character is read for the octave, so an entry can carry octaves 0
                // through 9 only.
                octavePlayed = Convert.ToInt16(notePlayed.Substring(0, 1));
                namePlayed = (NoteName)Enum.Parse(typeof(NoteName), notePlayed.Substring(1, notePlayed.Length - 1));

                // Every forward note is looked up under the Normal type; only PlayReversedNote
                // builds Reversed keys.
                switch (instrument)
                {
                    case Instrument.Piano:
                        currentNote = NoteBankPiano_Dic[getDicKeyNoteBank(namePlayed.ToString(), octavePlayed.ToString(), NoteType.Normal.ToString())];
                        break;
                    case Instrument.Santur:
                        currentNote = NoteBankSantur_Dic[getDicKeyNoteBank(namePlayed.ToString(), octavePlayed.ToString(), NoteType.Normal.ToString())];
                        break;
                    case Instrument.PanFlute:
                        currentNote = NoteBankPanFlute_Dic[getDicKeyNoteBank(namePlayed.ToString(), octavePlayed.ToString(), NoteType.Normal.ToString())];

                        // The source about to be reused may still be fading from an earlier note.
                        // Clearing its flag stops Update from writing the fade curve over the
                        // volume set for the new clip below.
                        StopPreviousNote();
                        if (myAudioSources[indexAudioSource].isPlaying)
                        {
                            isDecreasingVol[indexAudioSource] = false;
                        }
                        break;
                    case Instrument.Bells:
                        currentNote = NoteBankBells_Dic[getDicKeyNoteBank(namePlayed.ToString(), octavePlayed.ToString(), NoteType.Normal.ToString())];
                        break;
                    case Instrument.HangDrum:
                        // Integer Random.Range excludes its upper bound, so this yields 0 or 1 and
                        // picks the plain or clap bank with equal odds. The choice is remembered
                        // so PlayReversedNote can undo the note from the matching bank.
                        if (UnityEngine.Random.Range(0, 2) == 0)
                        {
                            currentNote = NoteBankHangDrum_Dic[getDicKeyNoteBank(namePlayed.ToString(), octavePlayed.ToString(), NoteType.Normal.ToString())];
                            isHangDrumClapping = false;
                        }
                        else
                        {
                            currentNote = NoteBankHangDrum_Clap_Dic[getDicKeyNoteBank(namePlayed.ToString(), octavePlayed.ToString(), NoteType.Normal.ToString())];
                            isHangDrumClapping = true;
                        }
                        break;
                    case Instrument.Whistle:
                        currentNote = NoteBankWhistle_Dic[getDicKeyNoteBank(namePlayed.ToString(), octavePlayed.ToString(), NoteType.Normal.ToString())];
                        break;
                    case Instrument.Guitar:
                        currentNote = NoteBankGuitar_Dic[getDicKeyNoteBank(namePlayed.ToString(), octavePlayed.ToString(), NoteType.Normal.ToString())];
                        break;
                }

                // Volume is reset to initialVol before scaling, so factors never compound across
                // notes on the same source; for example, initialVol 0.8 with an instrument factor
                // of 0.5 gives 0.4.
                myAudioSources[indexAudioSource].clip = currentNote.AudioClip;
                myAudioSources[indexAudioSource].volume = initialVol;
                myAudioSources[indexAudioSource].volume *= volume;
                myAudioSources[indexAudioSource].Play();

                // Round-robin over the pool: with 4 sources the index runs 0, 1, 2, 3, 0, so a
                // note keeps ringing until its source is reused four notes later. The pattern
                // index wraps the same way, so in an 8-entry row the entry after 7 is 0.
                indexAudioSource = (indexAudioSource + 1) % myAudioSources.Length;
                patternIndex = (patternIndex + 1) % patternWorld[worldID][patternRow].Count;
            }
            catch (Exception x)
            {
                errorController.SubmitError("MC101:" + x.Message + " / World Number = " + worldID + " / Row = " + patternRow + " / Index = " + patternIndex + " / AudioSource Index = " + indexAudioSource, false);
            }
        }

        /// <summary>
        /// Plays the chord stored for the entry just before patternIndex; after a forward note,
        /// that is the note the player just heard. Each chord entry holds three strings in the same
        /// octave-plus-name format. The first two always play, and the third plays only when it is
        /// not "X". Each note takes the next source in the pool, so a three-note chord uses three
        /// consecutive sources.
        /// </summary>
        private void PlayChord(float volume)
        {
            try
            {
                // The row length comes from patternWorld, not chordWorld, so the wrap follows the
                // note pattern, and the chord table needs one entry per pattern entry.
                countChord = patternWorld[worldID][patternRow].Count;
                // The C# remainder keeps the sign of the dividend, so (patternIndex - 1) % count
                // alone gives -1 at index 0; adding count and taking the remainder again wraps it.
                // Example: index 0 in an 8-entry row gives (-1 + 8) % 8 = 7. The result is stored,
                // so the next forward note replays this same entry.
                patternIndex = ((patternIndex - 1) % countChord + countChord) % countChord;

                note1Chord = chordWorld[worldID][patternRow][patternIndex][0];
                octave1Chord = Convert.ToInt16(note1Chord.Substring(0, 1));
                name1Chord = (NoteName)Enum.Parse(typeof(NoteName), note1Chord.Substring(1, note1Chord.Length - 1));

                note2Chord = chordWorld[worldID][patternRow][patternIndex][1];
                octave2Chord = Convert.ToInt16(note2Chord.Substring(0, 1));
                name2Chord = (NoteName)Enum.Parse(typeof(NoteName), note2Chord.Substring(1, note2Chord.Length - 1));

                // Start delays differ per instrument. Santur, Bells and HangDrum start their notes
                // at 0.1, 0.2 and 0.3 seconds, and Guitar at 0.05, 0.1 and 0.15, spreading the
                // chord out. Piano, PanFlute and Whistle start every note at once.
                switch (instrument)
                {
                    case Instrument.Piano:
                        currentNote = NoteBankPiano_Dic[getDicKeyNoteBank(name1Chord.ToString(), octave1Chord.ToString(), NoteType.Normal.ToString())];
                        myAudioSources[indexAudioSource].clip = currentNote.AudioClip;
                        myAudioSources[indexAudioSource].volume = initialVol;
                        myAudioSources[indexAudioSource].volume *= volume;
                        myAudioSources[indexAudioSource].Play();
                        indexAudioSource = (indexAudioSource + 1) % myAudioSources.Length;
                        break;
                    case Instrument.Santur:
                        currentNote = NoteBankSantur_Dic[getDicKeyNoteBank(name1Chord.ToString(), octave1Chord.ToString(), NoteType.Normal.ToString())];
                        myAudioSources[indexAudioSource].clip = currentNote.AudioClip;
                        myAudioSources[indexAudioSource].volume = initialVol;
                        myAudioSources[indexAudioSource].volume *= volume;
                        myAudioSources[indexAudioSource].PlayDelayed(0.1f);
                        indexAudioSource = (indexAudioSource + 1) % myAudioSources.Length;
                        break;
                    case Instrument.PanFlute:
                        currentNote = NoteBankPanFlute_Dic[getDicKeyNoteBank(name1Chord.ToString(), octave1Chord.ToString(), NoteType.Normal.ToString())];

                        // As in PlayNote, a PanFlute source that is still playing has its fade
                        // flag cleared, so Update does not fade the new chord note.
                        if (myAudioSources[indexAudioSource].isPlaying)
                        {
                            isDecreasingVol[indexAudioSource] = false;
                        }

                        myAudioSources[indexAudioSource].clip = currentNote.AudioClip;
                        myAudioSources[indexAudioSource].volume = initialVol;
                        myAudioSources[indexAudioSource].volume *= volume;
                        myAudioSources[indexAudioSource].Play();
                        indexAudioSource = (indexAudioSource + 1) % myAudioSources.Length;
                        break;
                    case Instrument.Bells:
                        currentNote = NoteBankBells_Dic[getDicKeyNoteBank(name1Chord.ToString(), octave1Chord.ToString(), NoteType.Normal.ToString())];
                        myAudioSources[indexAudioSource].clip = currentNote.AudioClip;
                        myAudioSources[indexAudioSource].volume = initialVol;
                        myAudioSources[indexAudioSource].volume *= volume;
                        myAudioSources[indexAudioSource].PlayDelayed(0.1f);
                        indexAudioSource = (indexAudioSource + 1) % myAudioSources.Length;
                        break;
                    case Instrument.HangDrum:
                        // Each chord note draws its own hang drum bank, and isHangDrumClapping is
                        // left as the last forward note set it.
                        if (UnityEngine.Random.Range(0, 2) == 0)
                        {
                            currentNote = NoteBankHangDrum_Dic[getDicKeyNoteBank(name1Chord.ToString(), octave1Chord.ToString(), NoteType.Normal.ToString())];
                        }
                        else
                        {
                            currentNote = NoteBankHangDrum_Clap_Dic[getDicKeyNoteBank(name1Chord.ToString(), octave1Chord.ToString(), NoteType.Normal.ToString())];
                        }

                        myAudioSources[indexAudioSource].clip = currentNote.AudioClip;
                        myAudioSources[indexAudioSource].volume = initialVol;
                        myAudioSources[indexAudioSource].volume *= volume;
                        myAudioSources[indexAudioSource].PlayDelayed(0.1f);
                        indexAudioSource = (indexAudioSource + 1) % myAudioSources.Length;
                        break;
                    case Instrument.Whistle:
                        // Whistle chords read from their own chord bank instead of the bank used
                        // for single whistle notes.
                        currentNote = NoteBankWhistleChord_Dic[getDicKeyNoteBank(name1Chord.ToString(), octave1Chord.ToString(), NoteType.Normal.ToString())];
                        myAudioSources[indexAudioSource].clip = currentNote.AudioClip;
                        myAudioSources[indexAudioSource].volume = initialVol;
                        myAudioSources[indexAudioSource].volume *= volume;
                        myAudioSources[indexAudioSource].Play();
                        indexAudioSource = (indexAudioSource + 1) % myAudioSources.Length;
                        break;
                    case Instrument.Guitar:
                        currentNote = NoteBankGuitar_Dic[getDicKeyNoteBank(name1Chord.ToString(), octave1Chord.ToString(), NoteType.Normal.ToString())];
                        myAudioSources[indexAudioSource].clip = currentNote.AudioClip;
                        myAudioSources[indexAudioSource].volume = initialVol;
                        myAudioSources[indexAudioSource].volume *= volume;
                        myAudioSources[indexAudioSource].PlayDelayed(0.05f);
                        indexAudioSource = (indexAudioSource + 1) % myAudioSources.Length;
                        break;
                }


                switch (instrument)
                {
                    case Instrument.Piano:
                        currentNote = NoteBankPiano_Dic[getDicKeyNoteBank(name2Chord.ToString(), octave2Chord.ToString(), NoteType.Normal.ToString())];
                        myAudioSources[indexAudioSource].clip = currentNote.AudioClip;
                        myAudioSources[indexAudioSource].volume = initialVol;
                        myAudioSources[indexAudioSource].volume *= volume;
                        myAudioSources[indexAudioSource].Play();
                        indexAudioSource = (indexAudioSource + 1) % myAudioSources.Length;
                        break;
                    case Instrument.Santur:
                        currentNote = NoteBankSantur_Dic[getDicKeyNoteBank(name2Chord.ToString(), octave2Chord.ToString(), NoteType.Normal.ToString())];
                        myAudioSources[indexAudioSource].clip = currentNote.AudioClip;
                        myAudioSources[indexAudioSource].volume = initialVol;
                        myAudioSources[indexAudioSource].volume *= volume;
                        myAudioSources[indexAudioSource].PlayDelayed(0.2f);
                        indexAudioSource = (indexAudioSource + 1) % myAudioSources.Length;
                        break;
                    case Instrument.PanFlute:
                        currentNote = NoteBankPanFlute_Dic[getDicKeyNoteBank(name2Chord.ToString(), octave2Chord.ToString(), NoteType.Normal.ToString())];
                        myAudioSources[indexAudioSource].clip = currentNote.AudioClip;
                        myAudioSources[indexAudioSource].volume = initialVol;
                        myAudioSources[indexAudioSource].volume *= volume;
                        myAudioSources[indexAudioSource].Play();
                        indexAudioSource = (indexAudioSource + 1) % myAudioSources.Length;
                        break;
                    case Instrument.Bells:
                        currentNote = NoteBankBells_Dic[getDicKeyNoteBank(name2Chord.ToString(), octave2Chord.ToString(), NoteType.Normal.ToString())];
                        myAudioSources[indexAudioSource].clip = currentNote.AudioClip;
                        myAudioSources[indexAudioSource].volume = initialVol;
                        myAudioSources[indexAudioSource].volume *= volume;
                        myAudioSources[indexAudioSource].PlayDelayed(0.2f);
                        indexAudioSource = (indexAudioSource + 1) % myAudioSources.Length;
                        break;
                    case Instrument.HangDrum:
                        if (UnityEngine.Random.Range(0, 2) == 0)
                        {
                            currentNote = NoteBankHangDrum_Dic[getDicKeyNoteBank(name2Chord.ToString(), octave2Chord.ToString(), NoteType.Normal.ToString())];
                        }
                        else
                        {
                            currentNote = NoteBankHangDrum_Clap_Dic[getDicKeyNoteBank(name2Chord.ToString(), octave2Chord.ToString(), NoteType.Normal.ToString())];
                        }

                        myAudioSources[indexAudioSource].clip = currentNote.AudioClip;
                        myAudioSources[indexAudioSource].volume = initialVol;
                        myAudioSources[indexAudioSource].volume *= volume;
                        myAudioSources[indexAudioSource].PlayDelayed(0.2f);
                        indexAudioSource = (indexAudioSource + 1) % myAudioSources.Length;
                        break;
                    case Instrument.Whistle:
                        currentNote = NoteBankWhistleChord_Dic[getDicKeyNoteBank(name2Chord.ToString(), octave2Chord.ToString(), NoteType.Normal.ToString())];
                        myAudioSources[indexAudioSource].clip = currentNote.AudioClip;
                        myAudioSources[indexAudioSource].volume = initialVol;
                        myAudioSources[indexAudioSource].volume *= volume;
                        myAudioSources[indexAudioSource].Play();
                        indexAudioSource = (indexAudioSource + 1) % myAudioSources.Length;
                        break;
                    case Instrument.Guitar:
                        currentNote = NoteBankGuitar_Dic[getDicKeyNoteBank(name2Chord.ToString(), octave2Chord.ToString(), NoteType.Normal.ToString())];
                        myAudioSources[indexAudioSource].clip = currentNote.AudioClip;
                        myAudioSources[indexAudioSource].volume = initialVol;
                        myAudioSources[indexAudioSource].volume *= volume;
                        myAudioSources[indexAudioSource].PlayDelayed(0.1f);
                        indexAudioSource = (indexAudioSource + 1) % myAudioSources.Length;
                        break;
                }

                // "X" in the third slot marks a two-note chord. The third string is parsed only
                // when it is present, so the marker never reaches the octave or name parser.
                if (chordWorld[worldID][patternRow][patternIndex][2] != "X")
                {
                    note3Chord = chordWorld[worldID][patternRow][patternIndex][2];
                    octave3Chord = Convert.ToInt16(note3Chord.Substring(0, 1));
                    name3Chord = (NoteName)Enum.Parse(typeof(NoteName), note3Chord.Substring(1, note3Chord.Length - 1));

                    switch (instrument)
                    {
                        case Instrument.Piano:
                            currentNote = NoteBankPiano_Dic[getDicKeyNoteBank(name3Chord.ToString(), octave3Chord.ToString(), NoteType.Normal.ToString())];
                            myAudioSources[indexAudioSource].clip = currentNote.AudioClip;
                            myAudioSources[indexAudioSource].volume = initialVol;
                            myAudioSources[indexAudioSource].volume *= volume;
                            myAudioSources[indexAudioSource].Play();
                            indexAudioSource = (indexAudioSource + 1) % myAudioSources.Length;
                            break;
                        case Instrument.Santur:
                            currentNote = NoteBankSantur_Dic[getDicKeyNoteBank(name3Chord.ToString(), octave3Chord.ToString(), NoteType.Normal.ToString())];
                            myAudioSources[indexAudioSource].clip = currentNote.AudioClip;
                            myAudioSources[indexAudioSource].volume = initialVol;
                            myAudioSources[indexAudioSource].volume *= volume;
                            myAudioSources[indexAudioSource].PlayDelayed(0.3f);
                            indexAudioSource = (indexAudioSource + 1) % myAudioSources.Length;
                            break;
                        case Instrument.PanFlute:
                            currentNote = NoteBankPanFlute_Dic[getDicKeyNoteBank(name3Chord.ToString(), octave3Chord.ToString(), NoteType.Normal.ToString())];
                            myAudioSources[indexAudioSource].clip = currentNote.AudioClip;
                            myAudioSources[indexAudioSource].volume = initialVol;
                            myAudioSources[indexAudioSource].volume *= volume;
                            myAudioSources[indexAudioSource].Play();
                            indexAudioSource = (indexAudioSource + 1) % myAudioSources.Length;
                            break;
                        case Instrument.Bells:
                            currentNote = NoteBankBells_Dic[getDicKeyNoteBank(name3Chord.ToString(), octave3Chord.ToString(), NoteType.Normal.ToString())];
                            myAudioSources[indexAudioSource].clip = currentNote.AudioClip;
                            myAudioSources[indexAudioSource].volume = initialVol;
                            myAudioSources[indexAudioSource].volume *= volume;
                            myAudioSources[indexAudioSource].PlayDelayed(0.3f);
                            indexAudioSource = (indexAudioSource + 1) % myAudioSources.Length;
                            break;
                        case Instrument.HangDrum:
                            if (UnityEngine.Random.Range(0, 2) == 0)
                            {
                                currentNote = NoteBankHangDrum_Dic[getDicKeyNoteBank(name3Chord.ToString(), octave3Chord.ToString(), NoteType.Normal.ToString())];
                            }
                            else
                            {
                                currentNote = NoteBankHangDrum_Clap_Dic[getDicKeyNoteBank(name3Chord.ToString(), octave3Chord.ToString(), NoteType.Normal.ToString())];
                            }

                            myAudioSources[indexAudioSource].clip = currentNote.AudioClip;
                            myAudioSources[indexAudioSource].volume = initialVol;
                            myAudioSources[indexAudioSource].volume *= volume;
                            myAudioSources[indexAudioSource].PlayDelayed(0.3f);
                            indexAudioSource = (indexAudioSource + 1) % myAudioSources.Length;
                            break;
                        case Instrument.Whistle:
                            currentNote = NoteBankWhistleChord_Dic[getDicKeyNoteBank(name3Chord.ToString(), octave3Chord.ToString(), NoteType.Normal.ToString())];
                            myAudioSources[indexAudioSource].clip = currentNote.AudioClip;
                            myAudioSources[indexAudioSource].volume = initialVol;
                            myAudioSources[indexAudioSource].volume *= volume;
                            myAudioSources[indexAudioSource].Play();
                            indexAudioSource = (indexAudioSource + 1) % myAudioSources.Length;
                            break;
                        case Instrument.Guitar:
                            currentNote = NoteBankGuitar_Dic[getDicKeyNoteBank(name3Chord.ToString(), octave3Chord.ToString(), NoteType.Normal.ToString())];
                            myAudioSources[indexAudioSource].clip = currentNote.AudioClip;
                            myAudioSources[indexAudioSource].volume = initialVol;
                            myAudioSources[indexAudioSource].volume *= volume;
                            myAudioSources[indexAudioSource].PlayDelayed(0.15f);
                            indexAudioSource = (indexAudioSource + 1) % myAudioSources.Length;
                            break;
                    }
                }
            }
            catch (Exception x)
            {
                // If an exception occurs partway through, the notes already started keep playing,
                // and the source index stays advanced past them.
                errorController.SubmitError("MC102:" + x.Message + " / World Number = " + worldID + " / Row = " + patternRow + " / Index = " + patternIndex + " / AudioSource Index = " + indexAudioSource, false);
            }
        }

        /// <summary>
        /// Undoes one step: moves patternIndex back one entry, with the same wrapping as PlayChord,
        /// and plays the reversed clip of that entry without advancing afterwards. Example: after
        /// entries 0 to 4 have played, the index is 5. A removal plays entry 4 reversed and leaves
        /// the index at 4, so the next placement plays entry 4 forward again.
        /// </summary>
        private void PlayReversedNote(float volume)
        {
            try
            {
                countReversed = patternWorld[worldID][patternRow].Count;
                patternIndex = ((patternIndex - 1) % countReversed + countReversed) % countReversed;

                noteReversed = patternWorld[worldID][patternRow][patternIndex];
                octaveReversed = Convert.ToInt16(noteReversed.Substring(0, 1));
                nameReversed = (NoteName)Enum.Parse(typeof(NoteName), noteReversed.Substring(1, noteReversed.Length - 1));

                // Octave-3 entries are looked up in the reversed bank under octave 4, so no
                // reversed lookup ever uses an octave-3 key.
                if (octaveReversed == 3)
                {
                    octaveReversed = 4;
                }

                switch (instrument)
                {
                    case Instrument.Piano:
                        currentNote = NoteBankPiano_Dic[getDicKeyNoteBank(nameReversed.ToString(), octaveReversed.ToString(), NoteType.Reversed.ToString())];
                        break;
                    case Instrument.Santur:
                        currentNote = NoteBankSantur_Dic[getDicKeyNoteBank(nameReversed.ToString(), octaveReversed.ToString(), NoteType.Reversed.ToString())];
                        break;
                    case Instrument.PanFlute:
                        currentNote = NoteBankPanFlute_Dic[getDicKeyNoteBank(nameReversed.ToString(), octaveReversed.ToString(), NoteType.Reversed.ToString())];

                        StopPreviousNote();
                        if (myAudioSources[indexAudioSource].isPlaying)
                        {
                            isDecreasingVol[indexAudioSource] = false;
                        }
                        break;
                    case Instrument.Bells:
                        currentNote = NoteBankBells_Dic[getDicKeyNoteBank(nameReversed.ToString(), octaveReversed.ToString(), NoteType.Reversed.ToString())];
                        break;
                    case Instrument.HangDrum:
                        // Uses the bank recorded by the last forward hang drum note rather than a
                        // new random pick, so the reversed sound matches the plain or clap sound
                        // that was heard.
                        if (isHangDrumClapping)
                        {
                            currentNote = NoteBankHangDrum_Clap_Dic[getDicKeyNoteBank(nameReversed.ToString(), octaveReversed.ToString(), NoteType.Reversed.ToString())];
                        }
                        else
                        {
                            currentNote = NoteBankHangDrum_Dic[getDicKeyNoteBank(nameReversed.ToString(), octaveReversed.ToString(), NoteType.Reversed.ToString())];
                        }
                        break;
                    case Instrument.Whistle:
                        currentNote = NoteBankWhistle_Dic[getDicKeyNoteBank(nameReversed.ToString(), octaveReversed.ToString(), NoteType.Reversed.ToString())];
                        break;
                    case Instrument.Guitar:
                        currentNote = NoteBankGuitar_Dic[getDicKeyNoteBank(nameReversed.ToString(), octaveReversed.ToString(), NoteType.Reversed.ToString())];
                        break;
                }

                // Only the source index moves on here; patternIndex stays on the entry just
                // played, unlike in PlayNote.
                myAudioSources[indexAudioSource].clip = currentNote.AudioClip;
                myAudioSources[indexAudioSource].volume = initialVol;
                myAudioSources[indexAudioSource].volume *= volume;
                myAudioSources[indexAudioSource].Play();

                indexAudioSource = (indexAudioSource + 1) % myAudioSources.Length;
            }
            catch (Exception x)
            {
                errorController.SubmitError("MC103:" + x.Message + " / World Number = " + worldID + " / Row = " + patternRow + " / Index = " + patternIndex + " / AudioSource Index = " + indexAudioSource, false);
            }
        }

        /// <summary>
        /// Gives how many rows at the end of a world's pattern list belong to P levels: 4 for world
        /// 5, 3 for worlds 1, 4, 6, 10, 13, 16 and 17, and 2 for every other world. ChoosePattern
        /// uses this count to split each world's rows into a front range and a back range.
        /// </summary>
        private int NumberOFPLevelPattern()
        {
            switch (worldID)
            {
                case 1: return 3;

                case 4: return 3;

                case 5: return 4;

                case 6: return 3;

                case 10: return 3;

                case 13: return 3;

                case 16: return 3;

                case 17: return 3;

                default: return 2;
            }
        }

        /// <summary>
        /// Draws a new pattern row for the current world, redrawing until it differs from the
        /// previous row. The rows split into a front range [0, Count - N) and a back range [Count -
        /// N, Count), where N comes from NumberOFPLevelPattern; integer Random.Range excludes its
        /// upper bound. Example: 10 rows in world 5 give N = 4, so the back range is rows 6 to 9
        /// and the front range rows 0 to 5.
        /// </summary>
        private void ChoosePattern()
        {
            try
            {
                switch (instrument)
                {
                    case Instrument.PanFlute:
                    case Instrument.Guitar:
                        // For PanFlute and Guitar, worlds 3, 5 and 10 send P levels to the back
                        // range, like the other instruments do. Every other world swaps the
                        // ranges: regular levels draw from the back range and P levels from the
                        // front.
                        if (worldID == 3 || worldID == 5 || worldID == 10)
                        {
                            if (isPLevel)
                            {
                                patternRow_Old = patternRow;

                                // The loop ends only when a different row is drawn, so the chosen
                                // range must hold at least one row other than the current one.
                                while (patternRow == patternRow_Old)
                                {
                                    patternRow = UnityEngine.Random.Range(patternWorld[worldID].Count - NumberOFPLevelPattern(), patternWorld[worldID].Count);
                                }
                            }
                            else
                            {
                                patternRow_Old = patternRow;

                                while (patternRow == patternRow_Old)
                                {
                                    patternRow = UnityEngine.Random.Range(0, patternWorld[worldID].Count - NumberOFPLevelPattern());
                                }
                            }
                        }
                        else
                        {
                            if (!isPLevel)
                            {
                                patternRow_Old = patternRow;

                                while (patternRow == patternRow_Old)
                                {
                                    patternRow = UnityEngine.Random.Range(patternWorld[worldID].Count - NumberOFPLevelPattern(), patternWorld[worldID].Count);
                                }
                            }
                            else
                            {
                                patternRow_Old = patternRow;

                                while (patternRow == patternRow_Old)
                                {
                                    patternRow = UnityEngine.Random.Range(0, patternWorld[worldID].Count - NumberOFPLevelPattern());
                                }
                            }
                        }
                        break;
                    default:
                        // For all other instruments, P levels draw from the back range and other
                        // levels from the front, whatever the world.
                        if (isPLevel)
                        {
                            patternRow_Old = patternRow;

                            while (patternRow == patternRow_Old)
                            {
                                patternRow = UnityEngine.Random.Range(patternWorld[worldID].Count - NumberOFPLevelPattern(), patternWorld[worldID].Count);
                            }
                        }
                        else
                        {
                            patternRow_Old = patternRow;

                            while (patternRow == patternRow_Old)
                            {
                                patternRow = UnityEngine.Random.Range(0, patternWorld[worldID].Count - NumberOFPLevelPattern());
                            }
                        }
                        break;
                }

            }
            catch (Exception x)
            {
                // If this fails, patternRow keeps whatever value it held when the exception
                // occurred.
                errorController.SubmitError("MC104:" + x.Message, false);
            }
        }

        /// <summary>
        /// Rewinds the current row to the start index chosen by the last ChooseStartIndex call, so
        /// a Reset replays the row from the same place.
        /// </summary>
        private void ResetPatternIndex()
        {
            try
            {
                patternIndex = patternStartIndex;
            }
            catch (Exception x)
            {
                errorController.SubmitError("MC105:" + x.Message, false);
            }
        }

        /// <summary>
        /// Chooses where the current row begins: P levels start at a random entry in [0, row
        /// length), and other levels at entry 0. It reads the row picked by ChoosePattern, so it
        /// must run after it. It also sets patternIndex, so the next forward note is the start
        /// entry.
        /// </summary>
        private void ChooseStartIndex()
        {
            try
            {
                if (isPLevel)
                {
                    patternStartIndex = UnityEngine.Random.Range(0, patternWorld[worldID][patternRow].Count);
                    patternIndex = patternStartIndex;
                }
                else
                {
                    patternStartIndex = 0;
                    patternIndex = patternStartIndex;
                }
            }
            catch (Exception x)
            {
                errorController.SubmitError("MC106:" + x.Message, false);
            }
        }
    }
}

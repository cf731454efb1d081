/*
 * Chooses where a world's melody pattern starts, sets the chord volume for the chosen instrument,
 * and starts fading the last played note in the ring of audio sources. These helpers read and
 * write fields of the shared MusicController instance, such as patternRow, patternIndex,
 * myAudioSources and the per-instrument chord volumes. Each one reports any exception through
 * errorController under its own code instead of throwing.
 */
using System;
using DataStoredOnDevice;
using UnityEngine;

namespace Controller
{
    public partial class MusicController : MonoBehaviour
    {
        /// <summary>
        /// Picks patternRow and patternStartIndex, then copies the start into patternIndex. The
        /// random branch draws a row from the last NumberOFPLevelPattern() rows of the world's
        /// list, because the int Range excludes its max: with 6 rows and 2 such patterns, the row
        /// is 4 or 5. The start is then any column of that row.
        /// </summary>
        private void InitializeWorldMusic()
        {
            try
            {
                switch (instrument)
                {
                    // Pan flute and guitar follow the same rule as other instruments only in
                    // worlds 3, 5 and 10. In every other world the rule is swapped: the random row
                    // is taken when isPLevel is false, and row 0 when it is true.
                    case Instrument.PanFlute:
                    case Instrument.Guitar:
                        //find level
                        if (worldID != 3 && worldID != 5 && worldID != 10)
                        {
                            if (!isPLevel)
                            {
                                patternRow = UnityEngine.Random.Range(patternWorld[worldID].Count - NumberOFPLevelPattern(),
                                    patternWorld[worldID].Count);
                                patternStartIndex = UnityEngine.Random.Range(0, patternWorld[worldID][patternRow].Count);
                            }
                            else
                            {
                                patternRow = 0;
                                patternStartIndex = 0;
                            }
                        }
                        else
                        {
                            if (isPLevel)
                            {
                                patternRow = UnityEngine.Random.Range(patternWorld[worldID].Count - NumberOFPLevelPattern(),
                                    patternWorld[worldID].Count);
                                patternStartIndex = UnityEngine.Random.Range(0, patternWorld[worldID][patternRow].Count);
                            }
                            else
                            {
                                patternRow = 0;
                                patternStartIndex = 0;
                            }
                        }

                        break;
                    default:
                        if (isPLevel)
                        {
                            patternRow = UnityEngine.Random.Range(patternWorld[worldID].Count - NumberOFPLevelPattern(),
                                patternWorld[worldID].Count);
                            patternStartIndex = UnityEngine.Random.Range(0, patternWorld[worldID][patternRow].Count);
                        }
                        else
                        {
                            patternRow = 0;
                            patternStartIndex = 0;
                        }

                        break;
                }

                patternIndex = patternStartIndex;
            }
            catch (Exception e)
            {
                errorController.SubmitError("MC107:" + e.Message, false);
            }
        }

        /// <summary>
        /// Sets only the chord volume field of the given instrument and leaves the others as they
        /// were. An instrument without a case here changes nothing. The world index matters only
        /// for the pan flute, which gets 0.27 in world 3 and 0.5 elsewhere.
        /// </summary>
        private void MixChordVolume(int worldIndex, Instrument inst)
        {
            try
            {
                switch (inst)
                {
                    case Instrument.Piano:
                        PianoChordVol = 0.5f;
                        break;
                    case Instrument.Santur:
                        SanturChordVol = 0.8f;
                        break;
                    case Instrument.PanFlute:
                        if (worldIndex == 3)
                        {
                            PanFluteChordVol = 0.27f;
                        }
                        else
                        {
                            PanFluteChordVol = 0.5f;
                        }
                        break;
                    case Instrument.Bells:
                        BellsChordVol = 0.6f;
                        break;
                    case Instrument.HangDrum:
                        HangDrumChordVol = 0.8f;
                        break;
                    case Instrument.Whistle:
                        WhistleChordVol = 0.35f;
                        break;
                    case Instrument.Guitar:
                        GuitarChordVol = 0.8f;
                        break;
                }
            }
            catch (Exception e)
            {
                errorController.SubmitError("MC110:" + e.Message, false);
            }
        }
        
        /// <summary>
        /// Finds the audio source used just before indexAudioSource in the ring. If it is still
        /// playing, it is flagged for volume decrease and its timeAdding entry is zeroed, rather
        /// than being stopped at once.
        /// </summary>
        private void StopPreviousNote()
        {
            try
            {
                //stop previous note
                if (myAudioSources[((indexAudioSource - 1) % myAudioSources.Length + myAudioSources.Length) % myAudioSources.Length].isPlaying)
                {
                    isDecreasingVol[((indexAudioSource - 1) % myAudioSources.Length + myAudioSources.Length) % myAudioSources.Length] = true;
                    timeAdding[((indexAudioSource - 1) % myAudioSources.Length + myAudioSources.Length) % myAudioSources.Length] = 0;
                }
            }
            catch (Exception e)
            {
                errorController.SubmitError("MC111:" + e.Message, false);
            }
        }
    }
}

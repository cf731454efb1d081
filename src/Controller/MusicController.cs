/*
 * Builds one lookup dictionary per instrument when the component wakes, so a note can be fetched
 * by a key made from its name, octave and note type instead of scanning a list. Each instrument is
 * set up through a NoteBank asset and three volume floats on the component. The hang drum has a
 * second bank for claps and the whistle has a second bank for chords. Awake copies every NoteList
 * entry into the matching dictionary through getDicKeyNoteBank, so code that reads the
 * dictionaries has to run after Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using Entities;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace Controller
{
    public partial class MusicController : MonoBehaviour
    {
        public ErrorController errorController;

        /// <summary>
        /// Awake reads NoteList from this asset first, so leaving it unassigned in the Inspector
        /// makes Awake throw before any bank is loaded.
        /// </summary>
        public NoteBank NoteListPiano;
        /// <summary>
        /// Each instrument has three volume levels, named for normal, reversed and chord playing,
        /// and the same set repeats for every instrument below.
        /// </summary>
        public float PianoNormalVol;
        public float PianoReversedVol;
        public float PianoChordVol;

        public NoteBank NoteListSantur;
        public float SanturNormalVol;
        public float SanturReversedVol;
        public float SanturChordVol;

        public NoteBank NoteListPanFlute;
        public float PanFluteNormalVol;
        public float PanFluteReversedVol;
        public float PanFluteChordVol;

        public NoteBank NoteListBells;
        public float BellsNormalVol;
        public float BellsReversedVol;
        public float BellsChordVol;

        public NoteBank NoteListHangDrum;
        /// <summary>
        /// Clap samples have their own bank and dictionary, so a clap and a hang drum note with the
        /// same name, octave and type never share a key.
        /// </summary>
        public NoteBank NoteListHangDrum_Clap;
        public float HangDrumNormalVol;
        public float HangDrumReversedVol;
        public float HangDrumChordVol;

        public NoteBank NoteListWhistle;
        public float WhistleNormalVol;
        public float WhistleReversedVol;
        public float WhistleChordVol;
        /// <summary>
        /// Whistle chord notes are kept in a separate bank from the plain whistle notes and are
        /// loaded into NoteBankWhistleChord_Dic.
        /// </summary>
        public NoteBank NoteListWhistleChord;

        public NoteBank NoteListGuitar;
        public float GuitarNormalVol;
        public float GuitarReversedVol;
        public float GuitarChordVol;

        /// <summary>
        /// Each array element is a list of rows, and each row is a list of strings.
        /// </summary>
        private List<List<string>>[] patternWorld;
        /// <summary>
        /// chordWorld adds one more list level than patternWorld, so a single row entry can hold
        /// several string lists.
        /// </summary>
        private List<List<List<string>>>[] chordWorld;

        private int patternRow;
        private int patternRow_Old;
        private int patternIndex;
        private int patternStartIndex;

        private Instrument instrument;
        private int worldID;

        private MusicState state;
        private bool isPlaced;
        private bool isPLevel;
        private int stepBlocks;
        private bool isLastStep;
        private bool isWorldChanged;

        /// <summary>
        /// These are public so other components can look notes up, and Awake fills them using keys
        /// from getDicKeyNoteBank.
        /// </summary>
        public Dictionary<string, Note> NoteBankPiano_Dic;
        public Dictionary<string, Note> NoteBankSantur_Dic;
        public Dictionary<string, Note> NoteBankPanFlute_Dic;
        public Dictionary<string, Note> NoteBankBells_Dic;
        public Dictionary<string, Note> NoteBankHangDrum_Dic;
        public Dictionary<string, Note> NoteBankHangDrum_Clap_Dic;
        public Dictionary<string, Note> NoteBankWhistle_Dic;
        public Dictionary<string, Note> NoteBankWhistleChord_Dic;
        public Dictionary<string, Note> NoteBankGuitar_Dic;

        private Note currentNote;
        private string notePlayed;
        private int octavePlayed;
        private NoteName namePlayed;
        private int countChord;
        /// <summary>
        /// A chord has three slots. Each slot keeps its string, octave and NoteName in parallel
        /// fields that end in the same digit.
        /// </summary>
        private string note1Chord;
        private string note2Chord;
        private string note3Chord;
        private int octave1Chord;
        private int octave2Chord;
        private int octave3Chord;
        private NoteName name1Chord;
        private NoteName name2Chord;
        private NoteName name3Chord;
        /// <summary>
        /// The reversed note is tracked apart from the chord slots and has its own count.
        /// </summary>
        private int countReversed;
        private string noteReversed;
        private int octaveReversed;
        private NoteName nameReversed;

        private AudioSource[] myAudioSources;
        public AudioMixerGroup audioMixer;

        private int indexAudioSource;

        private float initialVol;
        private float initialVol2;

        public AudioMixerSnapshot PianoSnapshot;
        public AudioMixerSnapshot SanturSnapshot;
        public AudioMixerSnapshot PanFluteSnapshot;

        private bool isHangDrumClapping;
        private bool[] isDecreasingVol;
        private float[] timeAdding;

        /// <summary>
        /// Unity calls this when the component loads, before any Start method, so the dictionaries
        /// are filled before other scripts' Start code uses them.
        /// </summary>
        private void Awake()
        {
            // The dictionaries are created fresh here, with string keys and the entries of each
            // NoteList as values.
            NoteBankPiano_Dic = new Dictionary<string, Note>();
            NoteBankSantur_Dic = new Dictionary<string, Note>();
            NoteBankPanFlute_Dic = new Dictionary<string, Note>();
            NoteBankBells_Dic = new Dictionary<string, Note>();
            NoteBankHangDrum_Dic = new Dictionary<string, Note>();
            NoteBankHangDrum_Clap_Dic = new Dictionary<string, Note>();
            NoteBankWhistle_Dic = new Dictionary<string, Note>();
            NoteBankWhistleChord_Dic = new Dictionary<string, Note>();
            NoteBankGuitar_Dic = new Dictionary<string, Note>();

            //Piano
            for (int i = 0; i < NoteListPiano.NoteList.Count; i++)
            {
                // The key is built from the note's Name, Octave and NoteType, each turned into a
                // string. Dictionary.Add throws ArgumentException when two entries produce the
                // same key, so a bank can hold at most one note for each name, octave and type
                // combination.
                NoteBankPiano_Dic.Add(getDicKeyNoteBank(NoteListPiano.NoteList[i].Name.ToString(), NoteListPiano.NoteList[i].Octave.ToString(), NoteListPiano.NoteList[i].NoteType.ToString()), NoteListPiano.NoteList[i]);
            }

            //Santur
            for (int i = 0; i < NoteListSantur.NoteList.Count; i++)
            {
                NoteBankSantur_Dic.Add(getDicKeyNoteBank(NoteListSantur.NoteList[i].Name.ToString(), NoteListSantur.NoteList[i].Octave.ToString(), NoteListSantur.NoteList[i].NoteType.ToString()), NoteListSantur.NoteList[i]);
            }

            //PanFlute
            for (int i = 0; i < NoteListPanFlute.NoteList.Count; i++)
            {
                NoteBankPanFlute_Dic.Add(getDicKeyNoteBank(NoteListPanFlute.NoteList[i].Name.ToString(), NoteListPanFlute.NoteList[i].Octave.ToString(), NoteListPanFlute.NoteList[i].NoteType.ToString()), NoteListPanFlute.NoteList[i]);
            }

            //Bells
            for (int i = 0; i < NoteListBells.NoteList.Count; i++)
            {
                NoteBankBells_Dic.Add(getDicKeyNoteBank(NoteListBells.NoteList[i].Name.ToString(), NoteListBells.NoteList[i].Octave.ToString(), NoteListBells.NoteList[i].NoteType.ToString()), NoteListBells.NoteList[i]);
            }

            //HangDrum
            for (int i = 0; i < NoteListHangDrum.NoteList.Count; i++)
            {
                NoteBankHangDrum_Dic.Add(getDicKeyNoteBank(NoteListHangDrum.NoteList[i].Name.ToString(), NoteListHangDrum.NoteList[i].Octave.ToString(), NoteListHangDrum.NoteList[i].NoteType.ToString()), NoteListHangDrum.NoteList[i]);
            }
            //HangDrum Clap
            for (int i = 0; i < NoteListHangDrum_Clap.NoteList.Count; i++)
            {
                // Each loop is bounded by and indexes only its own NoteList, so banks of different
                // sizes load without trouble.
                NoteBankHangDrum_Clap_Dic.Add(getDicKeyNoteBank(NoteListHangDrum_Clap.NoteList[i].Name.ToString(), NoteListHangDrum_Clap.NoteList[i].Octave.ToString(), NoteListHangDrum_Clap.NoteList[i].NoteType.ToString()), NoteListHangDrum_Clap.NoteList[i]);
            }
            //Whistle
            for (int i = 0; i < NoteListWhistle.NoteList.Count; i++)
            {
                NoteBankWhistle_Dic.Add(getDicKeyNoteBank(NoteListWhistle.NoteList[i].Name.ToString(), NoteListWhistle.NoteList[i].Octave.ToString(), NoteListWhistle.NoteList[i].NoteType.ToString()), NoteListWhistle.NoteList[i]);
            }
            //Whistle Chord
            for (int i = 0; i < NoteListWhistleChord.NoteList.Count; i++)
            {
                NoteBankWhistleChord_Dic.Add(getDicKeyNoteBank(NoteListWhistleChord.NoteList[i].Name.ToString(), NoteListWhistleChord.NoteList[i].Octave.ToString(), NoteListWhistleChord.NoteList[i].NoteType.ToString()), NoteListWhistleChord.NoteList[i]);
            }
            //Guitar
            for (int i = 0; i < NoteListGuitar.NoteList.Count; i++)
            {
                // The guitar is loaded last. An exception in any earlier loop stops Awake, which
                // leaves this dictionary and any others not yet reached empty.
                NoteBankGuitar_Dic.Add(getDicKeyNoteBank(NoteListGuitar.NoteList[i].Name.ToString(), NoteListGuitar.NoteList[i].Octave.ToString(), NoteListGuitar.NoteList[i].NoteType.ToString()), NoteListGuitar.NoteList[i]);
            }
        }
    }
}

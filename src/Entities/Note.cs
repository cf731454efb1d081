/*
 * Serializable note record: an audio clip tagged with a name, an octave and a note type.
 */
using System;
using UnityEngine;
using Controller;

namespace Entities
{
    [Serializable]
    public class Note
    {
        public AudioClip AudioClip;
        public NoteName Name;
        public int Octave;
        public NoteType NoteType;
    }
}

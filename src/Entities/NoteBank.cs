/*
 * ScriptableObject asset holding the serializable list of Note entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Entities
{
    public class NoteBank : ScriptableObject
    {
        public List<Note> NoteList;
    }
}

/*
 * Pairs a chapter's ID and WorldID with its button GameObject.
 */
using UnityEngine;

namespace Entities
{
    public class Chapter
    {
        public int ID { get; set; }
        public int WorldID { get; set; }
        public GameObject Btn;
    }
}

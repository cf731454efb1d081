using UnityEngine;
using Controller.InGame;

namespace Entities
{
    /// <summary>
    /// State of one wrongness hint, in public fields.
    /// </summary>
    public class WrongHint : MonoBehaviour
    {
        // Whether or not DART is currently showing a wrongness hint.
        public bool hintShowing;

        // Position of the wrongness hint currently showing.
        public Vector2 hintPosition;

        // Remaining time of the wrongness hint currently showing.
        public int hintTime;

        // The block where this wrongness hint is currently attached.
        public Block attachedObject;

        // A value for switching between blue and red the appearance of the wrongness hint.
        public bool Sign;

        // Whether or not the block where the wrongness hint is attached has been removed (back to the bank).
        public bool IsRemoved;
    }
}

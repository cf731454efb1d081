using UnityEngine;
using Controller;
using Controller.InGame;

namespace Entities
{
    /// <summary>
    /// Hint state is kept in public fields set and read from elsewhere.
    /// </summary>
    public class NotPlacedHint: MonoBehaviour
    {
        // Whether or not DART is currently showing a NOT PLACED hint.
        public bool notPlacedHintShowing;

        // Remaining time of the DART NOT PLACED hint currently showing.
        public int notPlacedHintTime;

        // If NOT PLACED hints are being given, the "not-yet-mirrored" block.
        public Block hintBlockPlaced;

        // The other block, that has already been mirrored.
        public Block hintBlockNotPlaced;

        // A value for switching between blue and red lines.
        public bool Sign;

        // The DART line showing the NOT PLACED hint.
        public LineRenderer hintLine1;

        // The continuation of the DART line showing the NOT PLACED hint.
        public LineRenderer hintLine2;

        // The indicator of the mirroring point on the mirror.
        public GameObject mirrorPointObject;
    }
}

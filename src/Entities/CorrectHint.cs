/*
 * Groups a placed block, a not-placed block and a mirror for one hint.
 */
using Controller.InGame;

namespace Entities
{
    public class CorrectHint
    {
        public Block PlacedBlock;
        public Block NotPlacedBlock;
        public Mirror Mirror;
    }
}

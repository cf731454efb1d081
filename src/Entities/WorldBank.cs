/*
 * ScriptableObject asset holding the serializable list of World entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Entities
{
    public class WorldBank : ScriptableObject
    {
        public List<World> Worlds;
    }
}

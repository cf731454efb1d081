/*
 * A ScriptableObject asset that stores the game's levels as one serialized list.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelBank : ScriptableObject
{
    public List<Level> Levels;
}

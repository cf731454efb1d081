/*
 * Holds one level as serializable data: an ID, a name, the board size, a total difficulty, and
 * separate lists of block positions, mirror positions, rotations, sizes and per-step values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Level
{
    public int ID;
    public string Name;
    public int BoardX;
    public int BoardY;
    public bool IsPLevel
    {
        get
        {
            // True only with two or more step entries; an empty or single-entry list gives false.
            if (StepsMirrorCount.Count > 1)
                return true;
            else
                return false;
        }
    }
    public int TotalDifficulty;
    
    public List<Vector2> BlockPositions = new List<Vector2>();
    public List<Vector2> MirrorPositions = new List<Vector2>();
    public List<bool> MirrorRotations = new List<bool>();
    public List<int> MirrorSizes = new List<int>();
    public List<int> StepsMirrorCount = new List<int>();
    public List<int> StepsDifficulty = new List<int>();
}

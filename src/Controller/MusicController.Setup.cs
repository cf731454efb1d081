/*
 * Sets up MusicController's playback at startup: Start makes a pool of ten AudioSources on this
 * GameObject, all routed to one mixer group, with a flag and a float per source kept in arrays of
 * the same length. It then turns the static table of melody rows into two lookups indexed by world
 * ID, row and note: patternWorld holds the melody note of each token and chordWorld holds its
 * three chord parts. Both are filled in table order, so the same three indexes always point at the
 * same token in each. The saved instrument is applied only after the sources and tables are built.
 * The tables keep notes as text; nothing here converts them to pitches.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Controller
{
    public partial class MusicController : MonoBehaviour
    {
        /// <summary>
        /// The melody rows of worlds 1-24, one array per world. A row is a space-separated list of
        /// notes; each note is "melody/chord1/chord2/chord3", every part an octave digit followed by
        /// a NoteName member (e.g. "4FSharp"), the third chord part "X" for a two-note chord. Each
        /// world has NumberOFPLevelPattern() rows for P levels at its end and three more before
        /// them, so both of ChoosePattern's ranges hold at least two rows.
        /// </summary>
        private static readonly string[][] worldMelodies =
        {
            new[]
            {
                "4E/3C/3E/3G 4G/3C/3E/3G 4A/3F/3A/4C 5C/3C/3E/3G 4A/3F/3A/4C 4G/3C/3E/3G 4E/3C/3E/3G 4C/3C/3E/3G",
                "4A/3A/4C/4E 4G/3G/3B/4D 4E/3A/4C/4E 4G/3G/3B/4D 4D/3D/3F/3A 4E/3A/4C/4E 4G/3G/3B/4D 4C/3F/3A/4C",
                "4C/3C/3E/3G 4G/3C/3E/3G 4A/3F/3A/4C 4G/3C/3E/3G 4F/3F/3A/4C 4E/3C/3E/3G 4D/3G/3B/4D 4G/3C/3E/3G",
                "4C/3F/3A/4C 4D/3D/3F/3A 4E/3A/4C/4E 4G/3G/3B/4D 4A/3A/4C/4E 4G/3G/3B/4D 4E/3A/4C/4E 4D/3D/3F/3A",
                "4C/3C/3E/3G 4E/3C/3E/3G 4G/3C/3E/3G 5C/3C/3E/3G 4B/3G/3B/4D 4G/3C/3E/3G 4E/3C/3E/3G 4D/3G/3B/4D",
                "4E/3A/4C/4E 4E/3A/4C/4E 4F/3D/3F/3A 4G/3G/3B/4D 4G/3G/3B/4D 4F/3D/3F/3A 4E/3A/4C/4E 4D/3D/3F/3A"
            },
            new[]
            {
                "4D/3G/3B/4D 4C/4C/4E/4G 3B/3G/3B/4D 3A/4D/4FSharp/4A 3G/3G/3B/4D 3A/4D/4FSharp/4A 3B/3G/3B/4D 4D/3G/3B/4D",
                "4G/4C/4E/4G 4FSharp/4D/4FSharp/4A 4E/4E/4G/4B 4D/4D/4FSharp/4A 4C/3A/4C/4E 3B/4E/4G/4B 3A/3A/4C/4E 3G/4C/4E/4G",
                "3A/4D/4FSharp/4A 3B/3G/3B/4D 4D/3G/3B/4D 4E/4C/4E/4G 4D/3G/3B/4D 3B/3G/3B/4D 3A/4D/4FSharp/4A 3G/3G/3B/4D",
                "3B/4E/4G/4B 4D/4D/4FSharp/4A 4E/4E/4G/4B 4G/4C/4E/4G 4E/4E/4G/4B 4D/4D/4FSharp/4A 3B/4E/4G/4B 3G/4C/4E/4G",
                "4E/4C/4E/4G 4D/3G/3B/4D 3B/3G/3B/4D 4D/3G/3B/4D 3A/4D/4FSharp/4A 3B/3G/3B/4D 4D/3G/3B/4D 3G/3G/3B/4D"
            },
            new[]
            {
                "3A/3A/4C/4E 4C/3A/4C/4E 4E/3A/4C/4E 4A/3A/4C/4E 4G/4E/4G/4B 4E/3A/4C/4E 4C/3A/4C/4E 3B/4E/4G/4B",
                "4C/4F/4A/5C 4C/4F/4A/5C 4D/3B/4D/4F 4E/4E/4G/4B 4E/4E/4G/4B 4D/3B/4D/4F 4C/4F/4A/5C 3B/3B/4D/4F",
                "4E/3A/4C/4E 4F/4D/4F/4A 4A/3A/4C/4E 4B/4E/4G/4B 4A/3A/4C/4E 4F/4D/4F/4A 4E/3A/4C/4E 4C/3A/4C/4E",
                "4E/4E/4G/4B 4D/3B/4D/4F 4C/4F/4A/5C 3B/3B/4D/4F 3A/4D/4F/4A 3B/3B/4D/4F 4C/4F/4A/5C 4E/4E/4G/4B",
                "4A/3A/4C/4E 4G/4E/4G/4B 4F/4D/4F/4A 4E/3A/4C/4E 4D/4D/4F/4A 4C/3A/4C/4E 3B/4E/4G/4B 3A/3A/4C/4E"
            },
            new[]
            {
                "4B/3G/4D/X 4A/3D/3A/X 4FSharp/3D/3A/X 4A/3D/3A/X 4E/3A/4E/X 4FSharp/3D/3A/X 4A/3D/3A/X 4D/3D/3A/X",
                "4D/3G/4D/X 4A/3A/4E/X 4B/3B/4FSharp/X 4A/3A/4E/X 4G/3E/3B/X 4FSharp/3B/4FSharp/X 4E/3E/3B/X 4A/3A/4E/X",
                "4D/3D/3A/X 4E/3A/4E/X 4FSharp/3D/3A/X 4A/3D/3A/X 4B/3G/4D/X 4A/3D/3A/X 4FSharp/3D/3A/X 4E/3A/4E/X",
                "4D/3G/4D/X 4FSharp/3B/4FSharp/X 4A/3A/4E/X 5D/3G/4D/X 5CSharp/3A/4E/X 4A/3A/4E/X 4FSharp/3B/4FSharp/X 4E/3E/3B/X",
                "4FSharp/3D/3A/X 4FSharp/3D/3A/X 4G/3G/4D/X 4A/3D/3A/X 4A/3D/3A/X 4G/3G/4D/X 4FSharp/3D/3A/X 4E/3A/4E/X",
                "4A/3A/4E/X 4B/3B/4FSharp/X 5D/3G/4D/X 5E/3E/3B/X 5D/3G/4D/X 4B/3B/4FSharp/X 4A/3A/4E/X 4FSharp/3B/4FSharp/X"
            },
            new[]
            {
                "5E/3E/3G/3B 5D/3B/4D/4FSharp 5C/3A/4C/4E 4B/3E/3G/3B 4A/3A/4C/4E 4G/3E/3G/3B 4FSharp/3B/4D/4FSharp 4E/3E/3G/3B",
                "4FSharp/3FSharp/3A/4C 4G/4C/4E/4G 4B/3B/4D/4FSharp 5C/4C/4E/4G 4B/3B/4D/4FSharp 4G/4C/4E/4G 4FSharp/3FSharp/3A/4C 4E/3A/4C/4E",
                "4G/3E/3G/3B 4B/3E/3G/3B 5C/3A/4C/4E 5E/3E/3G/3B 5C/3A/4C/4E 4B/3E/3G/3B 4G/3E/3G/3B 4E/3E/3G/3B",
                "5C/4C/4E/4G 4B/3B/4D/4FSharp 4G/4C/4E/4G 4B/3B/4D/4FSharp 4FSharp/3FSharp/3A/4C 4G/4C/4E/4G 4B/3B/4D/4FSharp 4E/3A/4C/4E",
                "4E/3E/3G/3B 4B/3E/3G/3B 5C/3A/4C/4E 4B/3E/3G/3B 4A/3A/4C/4E 4G/3E/3G/3B 4FSharp/3B/4D/4FSharp 4B/3E/3G/3B",
                "4E/3A/4C/4E 4FSharp/3FSharp/3A/4C 4G/4C/4E/4G 4B/3B/4D/4FSharp 5C/4C/4E/4G 4B/3B/4D/4FSharp 4G/4C/4E/4G 4FSharp/3FSharp/3A/4C",
                "4E/3E/3G/3B 4G/3E/3G/3B 4B/3E/3G/3B 5E/3E/3G/3B 5D/3B/4D/4FSharp 4B/3E/3G/3B 4G/3E/3G/3B 4FSharp/3B/4D/4FSharp"
            },
            new[]
            {
                "4A/3F/3A/4C 4A/3F/3A/4C 4ASharp/3ASharp/4D/4F 5C/3F/3A/4C 5C/3F/3A/4C 4ASharp/3ASharp/4D/4F 4A/3F/3A/4C 4G/4C/4E/4G",
                "5C/4C/4E/4G 5D/4D/4F/4A 5F/3ASharp/4D/4F 5G/3G/3ASharp/4D 5F/3ASharp/4D/4F 5D/4D/4F/4A 5C/4C/4E/4G 4A/4D/4F/4A",
                "5C/3F/3A/4C 4ASharp/3ASharp/4D/4F 4A/3F/3A/4C 4G/4C/4E/4G 4F/3F/3A/4C 4G/4C/4E/4G 4A/3F/3A/4C 5C/3F/3A/4C",
                "5F/3ASharp/4D/4F 5E/4C/4E/4G 5D/4D/4F/4A 5C/4C/4E/4G 4ASharp/3G/3ASharp/4D 4A/4D/4F/4A 4G/3G/3ASharp/4D 4F/3ASharp/4D/4F",
                "4G/4C/4E/4G 4A/3F/3A/4C 5C/3F/3A/4C 5D/3ASharp/4D/4F 5C/3F/3A/4C 4A/3F/3A/4C 4G/4C/4E/4G 4F/3F/3A/4C",
                "4A/4D/4F/4A 5C/4C/4E/4G 5D/4D/4F/4A 5F/3ASharp/4D/4F 5D/4D/4F/4A 5C/4C/4E/4G 4A/4D/4F/4A 4F/3ASharp/4D/4F"
            },
            new[]
            {
                "3ASharp/3ASharp/4D/4F 4F/3ASharp/4D/4F 4G/4DSharp/4G/4ASharp 4F/3ASharp/4D/4F 4DSharp/4DSharp/4G/4ASharp 4D/3ASharp/4D/4F 4C/4F/4A/5C 4F/3ASharp/4D/4F",
                "3ASharp/4DSharp/4G/4ASharp 4C/4C/4DSharp/4G 4D/4G/4ASharp/5D 4F/4F/4A/5C 4G/4G/4ASharp/5D 4F/4F/4A/5C 4D/4G/4ASharp/5D 4C/4C/4DSharp/4G",
                "3ASharp/3ASharp/4D/4F 4D/3ASharp/4D/4F 4F/3ASharp/4D/4F 4ASharp/3ASharp/4D/4F 4A/4F/4A/5C 4F/3ASharp/4D/4F 4D/3ASharp/4D/4F 4C/4F/4A/5C",
                "4D/4G/4ASharp/5D 4D/4G/4ASharp/5D 4DSharp/4C/4DSharp/4G 4F/4F/4A/5C 4F/4F/4A/5C 4DSharp/4C/4DSharp/4G 4D/4G/4ASharp/5D 4C/4C/4DSharp/4G",
                "4F/3ASharp/4D/4F 4G/4DSharp/4G/4ASharp 4ASharp/3ASharp/4D/4F 5C/4F/4A/5C 4ASharp/3ASharp/4D/4F 4G/4DSharp/4G/4ASharp 4F/3ASharp/4D/4F 4D/3ASharp/4D/4F"
            },
            new[]
            {
                "4E/3A/4E/X 4F/3D/3A/X 4A/3D/3A/X 4ASharp/3G/4D/X 4A/3D/3A/X 4F/3D/3A/X 4E/3A/4E/X 4D/3D/3A/X",
                "4F/3ASharp/4F/X 4A/3A/4E/X 4ASharp/3ASharp/4F/X 5D/3G/4D/X 4ASharp/3ASharp/4F/X 4A/3A/4E/X 4F/3ASharp/4F/X 4D/3G/4D/X",
                "4ASharp/3G/4D/X 4A/3D/3A/X 4F/3D/3A/X 4A/3D/3A/X 4E/3A/4E/X 4F/3D/3A/X 4A/3D/3A/X 4D/3D/3A/X",
                "4D/3G/4D/X 4A/3A/4E/X 4ASharp/3ASharp/4F/X 4A/3A/4E/X 4G/3E/3ASharp/X 4F/3ASharp/4F/X 4E/3E/3ASharp/X 4A/3A/4E/X",
                "4D/3D/3A/X 4E/3A/4E/X 4F/3D/3A/X 4A/3D/3A/X 4ASharp/3G/4D/X 4A/3D/3A/X 4F/3D/3A/X 4E/3A/4E/X"
            },
            new[]
            {
                "4ASharp/3DSharp/3G/3ASharp 5C/3GSharp/4C/4DSharp 5DSharp/3DSharp/3G/3ASharp 5F/3ASharp/4D/4F 5DSharp/3DSharp/3G/3ASharp 5C/3GSharp/4C/4DSharp 4ASharp/3DSharp/3G/3ASharp 4G/3DSharp/3G/3ASharp",
                "4ASharp/3ASharp/4D/4F 4GSharp/3F/3GSharp/4C 4G/4C/4DSharp/4G 4F/3F/3GSharp/4C 4DSharp/3GSharp/4C/4DSharp 4F/3F/3GSharp/4C 4G/4C/4DSharp/4G 4ASharp/3ASharp/4D/4F",
                "5DSharp/3DSharp/3G/3ASharp 5D/3ASharp/4D/4F 5C/3GSharp/4C/4DSharp 4ASharp/3DSharp/3G/3ASharp 4GSharp/3GSharp/4C/4DSharp 4G/3DSharp/3G/3ASharp 4F/3ASharp/4D/4F 4DSharp/3DSharp/3G/3ASharp",
                "4F/3F/3GSharp/4C 4G/4C/4DSharp/4G 4ASharp/3ASharp/4D/4F 5C/4C/4DSharp/4G 4ASharp/3ASharp/4D/4F 4G/4C/4DSharp/4G 4F/3F/3GSharp/4C 4DSharp/3GSharp/4C/4DSharp",
                "4G/3DSharp/3G/3ASharp 4ASharp/3DSharp/3G/3ASharp 5C/3GSharp/4C/4DSharp 5DSharp/3DSharp/3G/3ASharp 5C/3GSharp/4C/4DSharp 4ASharp/3DSharp/3G/3ASharp 4G/3DSharp/3G/3ASharp 4DSharp/3DSharp/3G/3ASharp"
            },
            new[]
            {
                "4C/3C/3DSharp/3G 4D/3G/3ASharp/4D 4DSharp/3C/3DSharp/3G 4G/3C/3DSharp/3G 4GSharp/3F/3GSharp/4C 4G/3C/3DSharp/3G 4DSharp/3C/3DSharp/3G 4D/3G/3ASharp/4D",
                "4C/3F/3GSharp/4C 4DSharp/3GSharp/4C/4DSharp 4G/3G/3ASharp/4D 5C/3F/3GSharp/4C 4ASharp/3G/3ASharp/4D 4G/3G/3ASharp/4D 4DSharp/3GSharp/4C/4DSharp 4D/3D/3F/3GSharp",
                "4DSharp/3C/3DSharp/3G 4DSharp/3C/3DSharp/3G 4F/3F/3GSharp/4C 4G/3C/3DSharp/3G 4G/3C/3DSharp/3G 4F/3F/3GSharp/4C 4DSharp/3C/3DSharp/3G 4D/3G/3ASharp/4D",
                "4G/3G/3ASharp/4D 4GSharp/3GSharp/4C/4DSharp 5C/3F/3GSharp/4C 5D/3D/3F/3GSharp 5C/3F/3GSharp/4C 4GSharp/3GSharp/4C/4DSharp 4G/3G/3ASharp/4D 4DSharp/3GSharp/4C/4DSharp",
                "4G/3C/3DSharp/3G 4F/3F/3GSharp/4C 4DSharp/3C/3DSharp/3G 4D/3G/3ASharp/4D 4C/3C/3DSharp/3G 4D/3G/3ASharp/4D 4DSharp/3C/3DSharp/3G 4G/3C/3DSharp/3G",
                "5C/3F/3GSharp/4C 4ASharp/3G/3ASharp/4D 4GSharp/3GSharp/4C/4DSharp 4G/3G/3ASharp/4D 4F/3D/3F/3GSharp 4DSharp/3GSharp/4C/4DSharp 4D/3D/3F/3GSharp 4C/3F/3GSharp/4C"
            },
            new[]
            {
                "4CSharp/3A/4CSharp/4E 4E/3A/4CSharp/4E 4FSharp/4D/4FSharp/4A 4A/3A/4CSharp/4E 4FSharp/4D/4FSharp/4A 4E/3A/4CSharp/4E 4CSharp/3A/4CSharp/4E 3A/3A/4CSharp/4E",
                "4FSharp/4FSharp/4A/5CSharp 4E/4E/4GSharp/4B 4CSharp/4FSharp/4A/5CSharp 4E/4E/4GSharp/4B 3B/3B/4D/4FSharp 4CSharp/4FSharp/4A/5CSharp 4E/4E/4GSharp/4B 3A/4D/4FSharp/4A",
                "3A/3A/4CSharp/4E 4E/3A/4CSharp/4E 4FSharp/4D/4FSharp/4A 4E/3A/4CSharp/4E 4D/4D/4FSharp/4A 4CSharp/3A/4CSharp/4E 3B/4E/4GSharp/4B 4E/3A/4CSharp/4E",
                "3A/4D/4FSharp/4A 3B/3B/4D/4FSharp 4CSharp/4FSharp/4A/5CSharp 4E/4E/4GSharp/4B 4FSharp/4FSharp/4A/5CSharp 4E/4E/4GSharp/4B 4CSharp/4FSharp/4A/5CSharp 3B/3B/4D/4FSharp",
                "3A/3A/4CSharp/4E 4CSharp/3A/4CSharp/4E 4E/3A/4CSharp/4E 4A/3A/4CSharp/4E 4GSharp/4E/4GSharp/4B 4E/3A/4CSharp/4E 4CSharp/3A/4CSharp/4E 3B/4E/4GSharp/4B"
            },
            new[]
            {
                "4D/3G/4D/X 4C/4C/4G/X 3ASharp/3G/4D/X 3A/4D/4A/X 3G/3G/4D/X 3A/4D/4A/X 3ASharp/3G/4D/X 4D/3G/4D/X",
                "4G/4C/4G/X 4F/4D/4A/X 4DSharp/4DSharp/4ASharp/X 4D/4D/4A/X 4C/3A/4DSharp/X 3ASharp/4DSharp/4ASharp/X 3A/3A/4DSharp/X 3G/4C/4G/X",
                "3A/4D/4A/X 3ASharp/3G/4D/X 4D/3G/4D/X 4DSharp/4C/4G/X 4D/3G/4D/X 3ASharp/3G/4D/X 3A/4D/4A/X 3G/3G/4D/X",
                "3ASharp/4DSharp/4ASharp/X 4D/4D/4A/X 4DSharp/4DSharp/4ASharp/X 4G/4C/4G/X 4DSharp/4DSharp/4ASharp/X 4D/4D/4A/X 3ASharp/4DSharp/4ASharp/X 3G/4C/4G/X",
                "4DSharp/4C/4G/X 4D/3G/4D/X 3ASharp/3G/4D/X 4D/3G/4D/X 3A/4D/4A/X 3ASharp/3G/4D/X 4D/3G/4D/X 3G/3G/4D/X"
            },
            new[]
            {
                "4E/3E/3GSharp/3B 4GSharp/3E/3GSharp/3B 4B/3E/3GSharp/3B 5E/3E/3GSharp/3B 5DSharp/3B/4DSharp/4FSharp 4B/3E/3GSharp/3B 4GSharp/3E/3GSharp/3B 4FSharp/3B/4DSharp/4FSharp",
                "4GSharp/4CSharp/4E/4GSharp 4GSharp/4CSharp/4E/4GSharp 4A/3FSharp/3A/4CSharp 4B/3B/4DSharp/4FSharp 4B/3B/4DSharp/4FSharp 4A/3FSharp/3A/4CSharp 4GSharp/4CSharp/4E/4GSharp 4FSharp/3FSharp/3A/4CSharp",
                "4B/3E/3GSharp/3B 5CSharp/3A/4CSharp/4E 5E/3E/3GSharp/3B 5FSharp/3B/4DSharp/4FSharp 5E/3E/3GSharp/3B 5CSharp/3A/4CSharp/4E 4B/3E/3GSharp/3B 4GSharp/3E/3GSharp/3B",
                "4B/3B/4DSharp/4FSharp 4A/3FSharp/3A/4CSharp 4GSharp/4CSharp/4E/4GSharp 4FSharp/3FSharp/3A/4CSharp 4E/3A/4CSharp/4E 4FSharp/3FSharp/3A/4CSharp 4GSharp/4CSharp/4E/4GSharp 4B/3B/4DSharp/4FSharp",
                "5E/3E/3GSharp/3B 5DSharp/3B/4DSharp/4FSharp 5CSharp/3A/4CSharp/4E 4B/3E/3GSharp/3B 4A/3A/4CSharp/4E 4GSharp/3E/3GSharp/3B 4FSharp/3B/4DSharp/4FSharp 4E/3E/3GSharp/3B",
                "4FSharp/3FSharp/3A/4CSharp 4GSharp/4CSharp/4E/4GSharp 4B/3B/4DSharp/4FSharp 5CSharp/4CSharp/4E/4GSharp 4B/3B/4DSharp/4FSharp 4GSharp/4CSharp/4E/4GSharp 4FSharp/3FSharp/3A/4CSharp 4E/3A/4CSharp/4E"
            },
            new[]
            {
                "4G/4E/4G/4B 4FSharp/3B/4D/4FSharp 4D/3B/4D/4FSharp 4FSharp/3B/4D/4FSharp 4CSharp/4FSharp/4A/5CSharp 4D/3B/4D/4FSharp 4FSharp/3B/4D/4FSharp 3B/3B/4D/4FSharp",
                "3B/4E/4G/4B 4FSharp/4FSharp/4A/5CSharp 4G/4G/4B/5D 4FSharp/4FSharp/4A/5CSharp 4E/4CSharp/4E/4G 4D/4G/4B/5D 4CSharp/4CSharp/4E/4G 4FSharp/4FSharp/4A/5CSharp",
                "3B/3B/4D/4FSharp 4CSharp/4FSharp/4A/5CSharp 4D/3B/4D/4FSharp 4FSharp/3B/4D/4FSharp 4G/4E/4G/4B 4FSharp/3B/4D/4FSharp 4D/3B/4D/4FSharp 4CSharp/4FSharp/4A/5CSharp",
                "3B/4E/4G/4B 4D/4G/4B/5D 4FSharp/4FSharp/4A/5CSharp 4B/4E/4G/4B 4A/4FSharp/4A/5CSharp 4FSharp/4FSharp/4A/5CSharp 4D/4G/4B/5D 4CSharp/4CSharp/4E/4G",
                "4D/3B/4D/4FSharp 4D/3B/4D/4FSharp 4E/4E/4G/4B 4FSharp/3B/4D/4FSharp 4FSharp/3B/4D/4FSharp 4E/4E/4G/4B 4D/3B/4D/4FSharp 4CSharp/4FSharp/4A/5CSharp"
            },
            new[]
            {
                "4GSharp/3GSharp/4C/4DSharp 4G/4DSharp/4G/4ASharp 4F/4CSharp/4F/4GSharp 4DSharp/3GSharp/4C/4DSharp 4CSharp/4CSharp/4F/4GSharp 4C/3GSharp/4C/4DSharp 3ASharp/4DSharp/4G/4ASharp 3GSharp/3GSharp/4C/4DSharp",
                "3ASharp/3ASharp/4CSharp/4F 4C/4F/4GSharp/5C 4DSharp/4DSharp/4G/4ASharp 4F/4F/4GSharp/5C 4DSharp/4DSharp/4G/4ASharp 4C/4F/4GSharp/5C 3ASharp/3ASharp/4CSharp/4F 3GSharp/4CSharp/4F/4GSharp",
                "4C/3GSharp/4C/4DSharp 4DSharp/3GSharp/4C/4DSharp 4F/4CSharp/4F/4GSharp 4GSharp/3GSharp/4C/4DSharp 4F/4CSharp/4F/4GSharp 4DSharp/3GSharp/4C/4DSharp 4C/3GSharp/4C/4DSharp 3GSharp/3GSharp/4C/4DSharp",
                "4F/4F/4GSharp/5C 4DSharp/4DSharp/4G/4ASharp 4C/4F/4GSharp/5C 4DSharp/4DSharp/4G/4ASharp 3ASharp/3ASharp/4CSharp/4F 4C/4F/4GSharp/5C 4DSharp/4DSharp/4G/4ASharp 3GSharp/4CSharp/4F/4GSharp",
                "3GSharp/3GSharp/4C/4DSharp 4DSharp/3GSharp/4C/4DSharp 4F/4CSharp/4F/4GSharp 4DSharp/3GSharp/4C/4DSharp 4CSharp/4CSharp/4F/4GSharp 4C/3GSharp/4C/4DSharp 3ASharp/4DSharp/4G/4ASharp 4DSharp/3GSharp/4C/4DSharp"
            },
            new[]
            {
                "4GSharp/3F/4C/X 4GSharp/3F/4C/X 4ASharp/3ASharp/4F/X 5C/3F/4C/X 5C/3F/4C/X 4ASharp/3ASharp/4F/X 4GSharp/3F/4C/X 4G/4C/4G/X",
                "5C/4C/4G/X 5CSharp/4CSharp/4GSharp/X 5F/3ASharp/4F/X 5G/3G/4CSharp/X 5F/3ASharp/4F/X 5CSharp/4CSharp/4GSharp/X 5C/4C/4G/X 4GSharp/4CSharp/4GSharp/X",
                "5C/3F/4C/X 4ASharp/3ASharp/4F/X 4GSharp/3F/4C/X 4G/4C/4G/X 4F/3F/4C/X 4G/4C/4G/X 4GSharp/3F/4C/X 5C/3F/4C/X",
                "5F/3ASharp/4F/X 5DSharp/4C/4G/X 5CSharp/4CSharp/4GSharp/X 5C/4C/4G/X 4ASharp/3G/4CSharp/X 4GSharp/4CSharp/4GSharp/X 4G/3G/4CSharp/X 4F/3ASharp/4F/X",
                "4G/4C/4G/X 4GSharp/3F/4C/X 5C/3F/4C/X 5CSharp/3ASharp/4F/X 5C/3F/4C/X 4GSharp/3F/4C/X 4G/4C/4G/X 4F/3F/4C/X",
                "4GSharp/4CSharp/4GSharp/X 5C/4C/4G/X 5CSharp/4CSharp/4GSharp/X 5F/3ASharp/4F/X 5CSharp/4CSharp/4GSharp/X 5C/4C/4G/X 4GSharp/4CSharp/4GSharp/X 4F/3ASharp/4F/X"
            },
            new[]
            {
                "3FSharp/3FSharp/3ASharp/4CSharp 4CSharp/3FSharp/3ASharp/4CSharp 4DSharp/3B/4DSharp/4FSharp 4CSharp/3FSharp/3ASharp/4CSharp 3B/3B/4DSharp/4FSharp 3ASharp/3FSharp/3ASharp/4CSharp 3GSharp/4CSharp/4F/4GSharp 4CSharp/3FSharp/3ASharp/4CSharp",
                "3FSharp/3B/4DSharp/4FSharp 3GSharp/3GSharp/3B/4DSharp 3ASharp/4DSharp/4FSharp/4ASharp 4CSharp/4CSharp/4F/4GSharp 4DSharp/4DSharp/4FSharp/4ASharp 4CSharp/4CSharp/4F/4GSharp 3ASharp/4DSharp/4FSharp/4ASharp 3GSharp/3GSharp/3B/4DSharp",
                "3FSharp/3FSharp/3ASharp/4CSharp 3ASharp/3FSharp/3ASharp/4CSharp 4CSharp/3FSharp/3ASharp/4CSharp 4FSharp/3FSharp/3ASharp/4CSharp 4F/4CSharp/4F/4GSharp 4CSharp/3FSharp/3ASharp/4CSharp 3ASharp/3FSharp/3ASharp/4CSharp 3GSharp/4CSharp/4F/4GSharp",
                "3ASharp/4DSharp/4FSharp/4ASharp 3ASharp/4DSharp/4FSharp/4ASharp 3B/3GSharp/3B/4DSharp 4CSharp/4CSharp/4F/4GSharp 4CSharp/4CSharp/4F/4GSharp 3B/3GSharp/3B/4DSharp 3ASharp/4DSharp/4FSharp/4ASharp 3GSharp/3GSharp/3B/4DSharp",
                "4CSharp/3FSharp/3ASharp/4CSharp 4DSharp/3B/4DSharp/4FSharp 4FSharp/3FSharp/3ASharp/4CSharp 4GSharp/4CSharp/4F/4GSharp 4FSharp/3FSharp/3ASharp/4CSharp 4DSharp/3B/4DSharp/4FSharp 4CSharp/3FSharp/3ASharp/4CSharp 3ASharp/3FSharp/3ASharp/4CSharp",
                "4CSharp/4CSharp/4F/4GSharp 3B/3GSharp/3B/4DSharp 3ASharp/4DSharp/4FSharp/4ASharp 3GSharp/3GSharp/3B/4DSharp 3FSharp/3B/4DSharp/4FSharp 3GSharp/3GSharp/3B/4DSharp 3ASharp/4DSharp/4FSharp/4ASharp 4CSharp/4CSharp/4F/4GSharp"
            },
            new[]
            {
                "4DSharp/3GSharp/3B/4DSharp 4E/3CSharp/3E/3GSharp 4GSharp/3CSharp/3E/3GSharp 4A/3FSharp/3A/4CSharp 4GSharp/3CSharp/3E/3GSharp 4E/3CSharp/3E/3GSharp 4DSharp/3GSharp/3B/4DSharp 4CSharp/3CSharp/3E/3GSharp",
                "4E/3A/4CSharp/4E 4GSharp/3GSharp/3B/4DSharp 4A/3A/4CSharp/4E 5CSharp/3FSharp/3A/4CSharp 4A/3A/4CSharp/4E 4GSharp/3GSharp/3B/4DSharp 4E/3A/4CSharp/4E 4CSharp/3FSharp/3A/4CSharp",
                "4A/3FSharp/3A/4CSharp 4GSharp/3CSharp/3E/3GSharp 4E/3CSharp/3E/3GSharp 4GSharp/3CSharp/3E/3GSharp 4DSharp/3GSharp/3B/4DSharp 4E/3CSharp/3E/3GSharp 4GSharp/3CSharp/3E/3GSharp 4CSharp/3CSharp/3E/3GSharp",
                "4CSharp/3FSharp/3A/4CSharp 4GSharp/3GSharp/3B/4DSharp 4A/3A/4CSharp/4E 4GSharp/3GSharp/3B/4DSharp 4FSharp/3DSharp/3FSharp/3A 4E/3A/4CSharp/4E 4DSharp/3DSharp/3FSharp/3A 4GSharp/3GSharp/3B/4DSharp",
                "4CSharp/3CSharp/3E/3GSharp 4DSharp/3GSharp/3B/4DSharp 4E/3CSharp/3E/3GSharp 4GSharp/3CSharp/3E/3GSharp 4A/3FSharp/3A/4CSharp 4GSharp/3CSharp/3E/3GSharp 4E/3CSharp/3E/3GSharp 4DSharp/3GSharp/3B/4DSharp"
            },
            new[]
            {
                "4GSharp/3CSharp/3F/3GSharp 4ASharp/3FSharp/3ASharp/4CSharp 5CSharp/3CSharp/3F/3GSharp 5DSharp/3GSharp/4C/4DSharp 5CSharp/3CSharp/3F/3GSharp 4ASharp/3FSharp/3ASharp/4CSharp 4GSharp/3CSharp/3F/3GSharp 4F/3CSharp/3F/3GSharp",
                "4GSharp/3GSharp/4C/4DSharp 4FSharp/3DSharp/3FSharp/3ASharp 4F/3ASharp/4CSharp/4F 4DSharp/3DSharp/3FSharp/3ASharp 4CSharp/3FSharp/3ASharp/4CSharp 4DSharp/3DSharp/3FSharp/3ASharp 4F/3ASharp/4CSharp/4F 4GSharp/3GSharp/4C/4DSharp",
                "5CSharp/3CSharp/3F/3GSharp 5C/3GSharp/4C/4DSharp 4ASharp/3FSharp/3ASharp/4CSharp 4GSharp/3CSharp/3F/3GSharp 4FSharp/3FSharp/3ASharp/4CSharp 4F/3CSharp/3F/3GSharp 4DSharp/3GSharp/4C/4DSharp 4CSharp/3CSharp/3F/3GSharp",
                "4DSharp/3DSharp/3FSharp/3ASharp 4F/3ASharp/4CSharp/4F 4GSharp/3GSharp/4C/4DSharp 4ASharp/3ASharp/4CSharp/4F 4GSharp/3GSharp/4C/4DSharp 4F/3ASharp/4CSharp/4F 4DSharp/3DSharp/3FSharp/3ASharp 4CSharp/3FSharp/3ASharp/4CSharp",
                "4F/3CSharp/3F/3GSharp 4GSharp/3CSharp/3F/3GSharp 4ASharp/3FSharp/3ASharp/4CSharp 5CSharp/3CSharp/3F/3GSharp 4ASharp/3FSharp/3ASharp/4CSharp 4GSharp/3CSharp/3F/3GSharp 4F/3CSharp/3F/3GSharp 4CSharp/3CSharp/3F/3GSharp"
            },
            new[]
            {
                "3FSharp/3FSharp/4CSharp/X 3GSharp/4CSharp/4GSharp/X 3A/3FSharp/4CSharp/X 4CSharp/3FSharp/4CSharp/X 4D/3B/4FSharp/X 4CSharp/3FSharp/4CSharp/X 3A/3FSharp/4CSharp/X 3GSharp/4CSharp/4GSharp/X",
                "3FSharp/3B/4FSharp/X 3A/4D/4A/X 4CSharp/4CSharp/4GSharp/X 4FSharp/3B/4FSharp/X 4E/4CSharp/4GSharp/X 4CSharp/4CSharp/4GSharp/X 3A/4D/4A/X 3GSharp/3GSharp/4D/X",
                "3A/3FSharp/4CSharp/X 3A/3FSharp/4CSharp/X 3B/3B/4FSharp/X 4CSharp/3FSharp/4CSharp/X 4CSharp/3FSharp/4CSharp/X 3B/3B/4FSharp/X 3A/3FSharp/4CSharp/X 3GSharp/4CSharp/4GSharp/X",
                "4CSharp/4CSharp/4GSharp/X 4D/4D/4A/X 4FSharp/3B/4FSharp/X 4GSharp/3GSharp/4D/X 4FSharp/3B/4FSharp/X 4D/4D/4A/X 4CSharp/4CSharp/4GSharp/X 3A/4D/4A/X",
                "4CSharp/3FSharp/4CSharp/X 3B/3B/4FSharp/X 3A/3FSharp/4CSharp/X 3GSharp/4CSharp/4GSharp/X 3FSharp/3FSharp/4CSharp/X 3GSharp/4CSharp/4GSharp/X 3A/3FSharp/4CSharp/X 4CSharp/3FSharp/4CSharp/X"
            },
            new[]
            {
                "4DSharp/3B/4DSharp/4FSharp 4FSharp/3B/4DSharp/4FSharp 4GSharp/4E/4GSharp/4B 4B/3B/4DSharp/4FSharp 4GSharp/4E/4GSharp/4B 4FSharp/3B/4DSharp/4FSharp 4DSharp/3B/4DSharp/4FSharp 3B/3B/4DSharp/4FSharp",
                "4GSharp/4GSharp/4B/5DSharp 4FSharp/4FSharp/4ASharp/5CSharp 4DSharp/4GSharp/4B/5DSharp 4FSharp/4FSharp/4ASharp/5CSharp 4CSharp/4CSharp/4E/4GSharp 4DSharp/4GSharp/4B/5DSharp 4FSharp/4FSharp/4ASharp/5CSharp 3B/4E/4GSharp/4B",
                "3B/3B/4DSharp/4FSharp 4FSharp/3B/4DSharp/4FSharp 4GSharp/4E/4GSharp/4B 4FSharp/3B/4DSharp/4FSharp 4E/4E/4GSharp/4B 4DSharp/3B/4DSharp/4FSharp 4CSharp/4FSharp/4ASharp/5CSharp 4FSharp/3B/4DSharp/4FSharp",
                "3B/4E/4GSharp/4B 4CSharp/4CSharp/4E/4GSharp 4DSharp/4GSharp/4B/5DSharp 4FSharp/4FSharp/4ASharp/5CSharp 4GSharp/4GSharp/4B/5DSharp 4FSharp/4FSharp/4ASharp/5CSharp 4DSharp/4GSharp/4B/5DSharp 4CSharp/4CSharp/4E/4GSharp",
                "3B/3B/4DSharp/4FSharp 4DSharp/3B/4DSharp/4FSharp 4FSharp/3B/4DSharp/4FSharp 4B/3B/4DSharp/4FSharp 4ASharp/4FSharp/4ASharp/5CSharp 4FSharp/3B/4DSharp/4FSharp 4DSharp/3B/4DSharp/4FSharp 4CSharp/4FSharp/4ASharp/5CSharp"
            },
            new[]
            {
                "4ASharp/3DSharp/3FSharp/3ASharp 4GSharp/3GSharp/3B/4DSharp 4FSharp/3DSharp/3FSharp/3ASharp 4F/3ASharp/4CSharp/4F 4DSharp/3DSharp/3FSharp/3ASharp 4F/3ASharp/4CSharp/4F 4FSharp/3DSharp/3FSharp/3ASharp 4ASharp/3DSharp/3FSharp/3ASharp",
                "5DSharp/3GSharp/3B/4DSharp 5CSharp/3ASharp/4CSharp/4F 4B/3B/4DSharp/4FSharp 4ASharp/3ASharp/4CSharp/4F 4GSharp/3F/3GSharp/3B 4FSharp/3B/4DSharp/4FSharp 4F/3F/3GSharp/3B 4DSharp/3GSharp/3B/4DSharp",
                "4F/3ASharp/4CSharp/4F 4FSharp/3DSharp/3FSharp/3ASharp 4ASharp/3DSharp/3FSharp/3ASharp 4B/3GSharp/3B/4DSharp 4ASharp/3DSharp/3FSharp/3ASharp 4FSharp/3DSharp/3FSharp/3ASharp 4F/3ASharp/4CSharp/4F 4DSharp/3DSharp/3FSharp/3ASharp",
                "4FSharp/3B/4DSharp/4FSharp 4ASharp/3ASharp/4CSharp/4F 4B/3B/4DSharp/4FSharp 5DSharp/3GSharp/3B/4DSharp 4B/3B/4DSharp/4FSharp 4ASharp/3ASharp/4CSharp/4F 4FSharp/3B/4DSharp/4FSharp 4DSharp/3GSharp/3B/4DSharp",
                "4B/3GSharp/3B/4DSharp 4ASharp/3DSharp/3FSharp/3ASharp 4FSharp/3DSharp/3FSharp/3ASharp 4ASharp/3DSharp/3FSharp/3ASharp 4F/3ASharp/4CSharp/4F 4FSharp/3DSharp/3FSharp/3ASharp 4ASharp/3DSharp/3FSharp/3ASharp 4DSharp/3DSharp/3FSharp/3ASharp"
            },
            new[]
            {
                "3GSharp/3GSharp/3B/4DSharp 3B/3GSharp/3B/4DSharp 4DSharp/3GSharp/3B/4DSharp 4GSharp/3GSharp/3B/4DSharp 4FSharp/4DSharp/4FSharp/4ASharp 4DSharp/3GSharp/3B/4DSharp 3B/3GSharp/3B/4DSharp 3ASharp/4DSharp/4FSharp/4ASharp",
                "3B/4E/4GSharp/4B 3B/4E/4GSharp/4B 4CSharp/3ASharp/4CSharp/4E 4DSharp/4DSharp/4FSharp/4ASharp 4DSharp/4DSharp/4FSharp/4ASharp 4CSharp/3ASharp/4CSharp/4E 3B/4E/4GSharp/4B 3ASharp/3ASharp/4CSharp/4E",
                "4DSharp/3GSharp/3B/4DSharp 4E/4CSharp/4E/4GSharp 4GSharp/3GSharp/3B/4DSharp 4ASharp/4DSharp/4FSharp/4ASharp 4GSharp/3GSharp/3B/4DSharp 4E/4CSharp/4E/4GSharp 4DSharp/3GSharp/3B/4DSharp 3B/3GSharp/3B/4DSharp",
                "4DSharp/4DSharp/4FSharp/4ASharp 4CSharp/3ASharp/4CSharp/4E 3B/4E/4GSharp/4B 3ASharp/3ASharp/4CSharp/4E 3GSharp/4CSharp/4E/4GSharp 3ASharp/3ASharp/4CSharp/4E 3B/4E/4GSharp/4B 4DSharp/4DSharp/4FSharp/4ASharp",
                "4GSharp/3GSharp/3B/4DSharp 4FSharp/4DSharp/4FSharp/4ASharp 4E/4CSharp/4E/4GSharp 4DSharp/3GSharp/3B/4DSharp 4CSharp/4CSharp/4E/4GSharp 3B/3GSharp/3B/4DSharp 3ASharp/4DSharp/4FSharp/4ASharp 3GSharp/3GSharp/3B/4DSharp"
            },
            new[]
            {
                "4FSharp/4DSharp/4ASharp/X 4F/3ASharp/4F/X 4CSharp/3ASharp/4F/X 4F/3ASharp/4F/X 4C/4F/5C/X 4CSharp/3ASharp/4F/X 4F/3ASharp/4F/X 3ASharp/3ASharp/4F/X",
                "3ASharp/4DSharp/4ASharp/X 4F/4F/5C/X 4FSharp/4FSharp/5CSharp/X 4F/4F/5C/X 4DSharp/4C/4FSharp/X 4CSharp/4FSharp/5CSharp/X 4C/4C/4FSharp/X 4F/4F/5C/X",
                "3ASharp/3ASharp/4F/X 4C/4F/5C/X 4CSharp/3ASharp/4F/X 4F/3ASharp/4F/X 4FSharp/4DSharp/4ASharp/X 4F/3ASharp/4F/X 4CSharp/3ASharp/4F/X 4C/4F/5C/X",
                "3ASharp/4DSharp/4ASharp/X 4CSharp/4FSharp/5CSharp/X 4F/4F/5C/X 4ASharp/4DSharp/4ASharp/X 4GSharp/4F/5C/X 4F/4F/5C/X 4CSharp/4FSharp/5CSharp/X 4C/4C/4FSharp/X",
                "4CSharp/3ASharp/4F/X 4CSharp/3ASharp/4F/X 4DSharp/4DSharp/4ASharp/X 4F/3ASharp/4F/X 4F/3ASharp/4F/X 4DSharp/4DSharp/4ASharp/X 4CSharp/3ASharp/4F/X 4C/4F/5C/X"
            }
        };

        /// <summary>
        /// Creates the audio sources the notes rotate through, routed to audioMixer, splits the
        /// melody rows into patternWorld and chordWorld (indexed by world ID, 0 unused) and applies
        /// the saved instrument.
        /// </summary>
        private void Start()
        {
            // Ten sources are made once here; the length of this array also sets the length of
            // isDecreasingVol and timeAdding below, so changing 10 changes all three together.
            myAudioSources = new AudioSource[10];
            // Looping to myAudioSources.Length rather than a literal keeps the count in one place:
            // with 10, indexes 0 to 9 each get a fresh component.
            for (int i = 0; i < myAudioSources.Length; i++)
            {
                // AddComponent puts every AudioSource on this same GameObject, so all ten share
                // its position and are destroyed with it; Unity calls Start only once per
                // component, so the pool is not added twice.
                myAudioSources[i] = gameObject.AddComponent<AudioSource>();
                // With playOnAwake off, a new source does not start on its own; it sounds only
                // when code plays it.
                myAudioSources[i].playOnAwake = false;
                // Every source goes to the same mixer group, so all notes pass through that
                // group's volume and effects; if audioMixer is null, Unity sends the sources
                // straight to the listener instead.
                myAudioSources[i].outputAudioMixerGroup = audioMixer;
            }
            // One flag per source, indexed like myAudioSources; a new bool array starts with every
            // entry false.
            isDecreasingVol = new bool[myAudioSources.Length];
            // One float per source, also indexed like myAudioSources and starting at 0f for every
            // entry.
            timeAdding = new float[myAudioSources.Length];
            // 1f is the value Unity treats as full volume for an AudioSource.
            initialVol = 1f;

            // Sized one past the number of worlds so a world ID indexes it directly: with 24
            // worlds the array has 25 slots, 1 to 24 are filled and slot 0 stays null, so reading
            // patternWorld[0] as a list throws NullReferenceException.
            patternWorld = new List<List<string>>[worldMelodies.Length + 1];
            // chordWorld mirrors patternWorld one level deeper: for world w, row r and note n,
            // patternWorld[w][r][n] is the melody note and chordWorld[w][r][n] is the list of
            // three chord parts of that same token.
            chordWorld = new List<List<List<string>>>[worldMelodies.Length + 1];
            // w counts world IDs, not array indexes, which is why the table is read at w - 1:
            // world 1 takes worldMelodies[0] and world 24 takes worldMelodies[23].
            for (int w = 1; w <= worldMelodies.Length; w++)
            {
                // Each world gets fresh lists, so rows of one world never end up in another's.
                patternWorld[w] = new List<List<string>>();
                chordWorld[w] = new List<List<List<string>>>();
                // Rows are appended in table order, so row r of the table is row r in both
                // patternWorld[w] and chordWorld[w].
                foreach (string row in worldMelodies[w - 1])
                {
                    // Melody notes of one row, one string per token; the token "4E/3C/3E/3G" adds
                    // "4E".
                    List<string> notes = new List<string>();
                    // Chord parts of the same row, one list per token, so notes[i] and chords[i]
                    // always come from the same token.
                    List<List<string>> chords = new List<List<string>>();
                    // Split(' ') breaks on every single space, so a row needs exactly one space
                    // between tokens and none at either end; an extra space gives an empty token,
                    // whose Split('/') yields one part, and parts[1] then throws
                    // IndexOutOfRangeException, which ends Start before SwitchInstrument runs.
                    foreach (string note in row.Split(' '))
                    {
                        // Each token needs at least four slash-separated parts: "4E/3C/3E/3G"
                        // gives {"4E", "3C", "3E", "3G"}; with fewer, parts[3] throws, and any
                        // parts past the fourth are ignored.
                        string[] parts = note.Split('/');
                        // Only the first part goes into the melody list, kept as text; it is not
                        // parsed here, so a misspelt octave or note name passes this step
                        // unnoticed.
                        notes.Add(parts[0]);
                        // The three chord parts are copied as strings, the literal "X" included:
                        // "4B/3G/4D/X" gives {"3G", "4D", "X"}, so every chord list holds exactly
                        // three entries and a reader of chordWorld sees "X" as the third one.
                        chords.Add(new List<string> { parts[1], parts[2], parts[3] });
                    }
                    // Adding the row to both lists in the same pass keeps their row counts equal
                    // for every world.
                    patternWorld[w].Add(notes);
                    // World 1, whose table has six rows, ends with six entries in each of its two
                    // lists.
                    chordWorld[w].Add(chords);
                }
            }

            // The stored int is cast straight to Instrument, and C# does not check the range of
            // such a cast, so a saved value outside 0 to 6 reaches SwitchInstrument as an
            // Instrument that names no member; the call comes last, after the sources and both
            // tables exist, so any of them it uses are already set.
            SwitchInstrument((Instrument)DataStoredOnDevice.GameData.Instrument);
        }
    }
}

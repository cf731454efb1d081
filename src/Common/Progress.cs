/*
 * Maps a 1-based world number onto two families of per-world integer fields in
 * DataStoredOnDevice.GameData, ProgressWorld1..24 and sProgressWorld1..24, through paired setters
 * and getters, and sums the first family into a played-level count. Every method switches on the
 * world number with one case per world, so world numbers outside 1..24 are ignored by the setters
 * and answered with 1 by the getters. The methods only read or assign fields; nothing here saves
 * them to storage. Adding a world means a new case in all four switches, plus a new term and a
 * larger subtracted constant in TotalLevelPlayed.
 */
using System;
namespace Common
{
	/// <summary>
	/// Holds no state of its own; every value lives in the shared DataStoredOnDevice.GameData
	/// object, so a value set here is seen by every reader of that object.
	/// </summary>
	public static class Progress
	{
		/// <summary>
		/// Overwrites the world's ProgressWorld field with levelID without comparing it to the
		/// current value, so a lower levelID moves the stored value backwards; levelID itself is
		/// not range-checked.
		/// </summary>
		public static void SetProgress(int worldID, int levelID)
		{
			// There is no default branch: a worldID of 0, a negative worldID or one above 24
			// leaves every field untouched and raises no error.
			switch (worldID)
			{
				// World numbers are 1-based: case 1 is the first world and there is no case 0.
				case 1:
					DataStoredOnDevice.GameData.ProgressWorld1 = levelID;
					break;
				case 2:
					DataStoredOnDevice.GameData.ProgressWorld2 = levelID;
					break;
				case 3:
					DataStoredOnDevice.GameData.ProgressWorld3 = levelID;
					break;
				case 4:
					DataStoredOnDevice.GameData.ProgressWorld4 = levelID;
					break;
				case 5:
					DataStoredOnDevice.GameData.ProgressWorld5 = levelID;
					break;
				case 6:
					DataStoredOnDevice.GameData.ProgressWorld6 = levelID;
					break;
				case 7:
					DataStoredOnDevice.GameData.ProgressWorld7 = levelID;
					break;
				case 8:
					DataStoredOnDevice.GameData.ProgressWorld8 = levelID;
					break;
				case 9:
					DataStoredOnDevice.GameData.ProgressWorld9 = levelID;
					break;
				case 10:
					DataStoredOnDevice.GameData.ProgressWorld10 = levelID;
					break;
				case 11:
					DataStoredOnDevice.GameData.ProgressWorld11 = levelID;
					break;
				case 12:
					DataStoredOnDevice.GameData.ProgressWorld12 = levelID;
					break;
				case 13:
					DataStoredOnDevice.GameData.ProgressWorld13 = levelID;
					break;
				case 14:
					DataStoredOnDevice.GameData.ProgressWorld14 = levelID;
					break;
				case 15:
					DataStoredOnDevice.GameData.ProgressWorld15 = levelID;
					break;
				case 16:
					DataStoredOnDevice.GameData.ProgressWorld16 = levelID;
					break;
				case 17:
					DataStoredOnDevice.GameData.ProgressWorld17 = levelID;
					break;
				case 18:
					DataStoredOnDevice.GameData.ProgressWorld18 = levelID;
					break;
				case 19:
					DataStoredOnDevice.GameData.ProgressWorld19 = levelID;
					break;
				case 20:
					DataStoredOnDevice.GameData.ProgressWorld20 = levelID;
					break;
				case 21:
					DataStoredOnDevice.GameData.ProgressWorld21 = levelID;
					break;
				case 22:
					DataStoredOnDevice.GameData.ProgressWorld22 = levelID;
					break;
				case 23:
					DataStoredOnDevice.GameData.ProgressWorld23 = levelID;
					break;
				case 24:
					DataStoredOnDevice.GameData.ProgressWorld24 = levelID;
					break;
			}
		}

		
		/// <summary>
		/// Uses the same dispatch as SetProgress but writes the sProgressWorld field, a second
		/// counter per world kept apart from ProgressWorld; this class never keeps the two in step.
		/// </summary>
		public static void SetSecondProgress(int worldID, int levelID)
		{
			switch (worldID)
			{
				case 1:
					DataStoredOnDevice.GameData.sProgressWorld1 = levelID;
					break;
				case 2:
					DataStoredOnDevice.GameData.sProgressWorld2 = levelID;
					break;
				case 3:
					DataStoredOnDevice.GameData.sProgressWorld3 = levelID;
					break;
				case 4:
					DataStoredOnDevice.GameData.sProgressWorld4 = levelID;
					break;
				case 5:
					DataStoredOnDevice.GameData.sProgressWorld5 = levelID;
					break;
				case 6:
					DataStoredOnDevice.GameData.sProgressWorld6 = levelID;
					break;
				case 7:
					DataStoredOnDevice.GameData.sProgressWorld7 = levelID;
					break;
				case 8:
					DataStoredOnDevice.GameData.sProgressWorld8 = levelID;
					break;
				case 9:
					DataStoredOnDevice.GameData.sProgressWorld9 = levelID;
					break;
				case 10:
					DataStoredOnDevice.GameData.sProgressWorld10 = levelID;
					break;
				case 11:
					DataStoredOnDevice.GameData.sProgressWorld11 = levelID;
					break;
				case 12:
					DataStoredOnDevice.GameData.sProgressWorld12 = levelID;
					break;
				case 13:
					DataStoredOnDevice.GameData.sProgressWorld13 = levelID;
					break;
				case 14:
					DataStoredOnDevice.GameData.sProgressWorld14 = levelID;
					break;
				case 15:
					DataStoredOnDevice.GameData.sProgressWorld15 = levelID;
					break;
				case 16:
					DataStoredOnDevice.GameData.sProgressWorld16 = levelID;
					break;
				case 17:
					DataStoredOnDevice.GameData.sProgressWorld17 = levelID;
					break;
				case 18:
					DataStoredOnDevice.GameData.sProgressWorld18 = levelID;
					break;
				case 19:
					DataStoredOnDevice.GameData.sProgressWorld19 = levelID;
					break;
				case 20:
					DataStoredOnDevice.GameData.sProgressWorld20 = levelID;
					break;
				case 21:
					DataStoredOnDevice.GameData.sProgressWorld21 = levelID;
					break;
				case 22:
					DataStoredOnDevice.GameData.sProgressWorld22 = levelID;
					break;
				case 23:
					DataStoredOnDevice.GameData.sProgressWorld23 = levelID;
					break;
				case 24:
					DataStoredOnDevice.GameData.sProgressWorld24 = levelID;
					break;
			}
		}

		/// <summary>
		/// Reads back the value that SetSecondProgress last wrote for the world.
		/// </summary>
		public static int GetSecondProgressInWorld(int worldID)
		{
			// This is the fallback for world numbers with no case: GetSecondProgressInWorld(25)
			// returns 1 rather than failing, which looks the same as a world whose stored value is
			// 1.
			int result = 1;
			switch (worldID)
			{
				case 1:
					result = DataStoredOnDevice.GameData.sProgressWorld1;
					break;
				case 2:
					result = DataStoredOnDevice.GameData.sProgressWorld2;
					break;
				case 3:
					result = DataStoredOnDevice.GameData.sProgressWorld3;
					break;
				case 4:
					result = DataStoredOnDevice.GameData.sProgressWorld4;
					break;
				case 5:
					result = DataStoredOnDevice.GameData.sProgressWorld5;
					break;
				case 6:
					result = DataStoredOnDevice.GameData.sProgressWorld6;
					break;
				case 7:
					result = DataStoredOnDevice.GameData.sProgressWorld7;
					break;
				case 8:
					result = DataStoredOnDevice.GameData.sProgressWorld8;
					break;
				case 9:
					result = DataStoredOnDevice.GameData.sProgressWorld9;
					break;
				case 10:
					result = DataStoredOnDevice.GameData.sProgressWorld10;
					break;
				case 11:
					result = DataStoredOnDevice.GameData.sProgressWorld11;
					break;
				case 12:
					result = DataStoredOnDevice.GameData.sProgressWorld12;
					break;
				case 13:
					result = DataStoredOnDevice.GameData.sProgressWorld13;
					break;
				case 14:
					result = DataStoredOnDevice.GameData.sProgressWorld14;
					break;
				case 15:
					result = DataStoredOnDevice.GameData.sProgressWorld15;
					break;
				case 16:
					result = DataStoredOnDevice.GameData.sProgressWorld16;
					break;
				case 17:
					result = DataStoredOnDevice.GameData.sProgressWorld17;
					break;
				case 18:
					result = DataStoredOnDevice.GameData.sProgressWorld18;
					break;
				case 19:
					result = DataStoredOnDevice.GameData.sProgressWorld19;
					break;
				case 20:
					result = DataStoredOnDevice.GameData.sProgressWorld20;
					break;
				case 21:
					result = DataStoredOnDevice.GameData.sProgressWorld21;
					break;
				case 22:
					result = DataStoredOnDevice.GameData.sProgressWorld22;
					break;
				case 23:
					result = DataStoredOnDevice.GameData.sProgressWorld23;
					break;
				case 24:
					result = DataStoredOnDevice.GameData.sProgressWorld24;
					break;
			}
			return result;
		}

		/// <summary>
		/// Counterpart to SetProgress: GetProgressInWorld(3) returns whatever SetProgress(3, x)
		/// last stored.
		/// </summary>
		public static int GetProgressInWorld(int worldID)
		{
			// Unknown world numbers get the same fallback of 1 as in GetSecondProgressInWorld, so
			// callers cannot tell an invalid world from one that stores 1.
			int result = 1;
			switch (worldID)
			{
				case 1:
					result = DataStoredOnDevice.GameData.ProgressWorld1;
					break;
				case 2:
					result = DataStoredOnDevice.GameData.ProgressWorld2;
					break;
				case 3:
					result = DataStoredOnDevice.GameData.ProgressWorld3;
					break;
				case 4:
					result = DataStoredOnDevice.GameData.ProgressWorld4;
					break;
				case 5:
					result = DataStoredOnDevice.GameData.ProgressWorld5;
					break;
				case 6:
					result = DataStoredOnDevice.GameData.ProgressWorld6;
					break;
				case 7:
					result = DataStoredOnDevice.GameData.ProgressWorld7;
					break;
				case 8:
					result = DataStoredOnDevice.GameData.ProgressWorld8;
					break;
				case 9:
					result = DataStoredOnDevice.GameData.ProgressWorld9;
					break;
				case 10:
					result = DataStoredOnDevice.GameData.ProgressWorld10;
					break;
				case 11:
					result = DataStoredOnDevice.GameData.ProgressWorld11;
					break;
				case 12:
					result = DataStoredOnDevice.GameData.ProgressWorld12;
					break;
				case 13:
					result = DataStoredOnDevice.GameData.ProgressWorld13;
					break;
				case 14:
					result = DataStoredOnDevice.GameData.ProgressWorld14;
					break;
				case 15:
					result = DataStoredOnDevice.GameData.ProgressWorld15;
					break;
				case 16:
					result = DataStoredOnDevice.GameData.ProgressWorld16;
					break;
				case 17:
					result = DataStoredOnDevice.GameData.ProgressWorld17;
					break;
				case 18:
					result = DataStoredOnDevice.GameData.ProgressWorld18;
					break;
				case 19:
					result = DataStoredOnDevice.GameData.ProgressWorld19;
					break;
				case 20:
					result = DataStoredOnDevice.GameData.ProgressWorld20;
					break;
				case 21:
					result = DataStoredOnDevice.GameData.ProgressWorld21;
					break;
				case 22:
					result = DataStoredOnDevice.GameData.ProgressWorld22;
					break;
				case 23:
					result = DataStoredOnDevice.GameData.ProgressWorld23;
					break;
				case 24:
					result = DataStoredOnDevice.GameData.ProgressWorld24;
					break;
			}
			return result;
		}
		
		/// <summary>
		/// Counts played levels across all 24 worlds from the ProgressWorld fields alone; the
		/// sProgressWorld fields take no part.
		/// </summary>
		public static int TotalLevelPlayed()
		{
			// The subtraction treats each stored value as one more than the levels played in that
			// world, so 24 is taken off once for the 24 terms. For example, if world 1 stores 6
			// and the other 23 store 1, the result is 6 + 23 - 24 = 5. Stored values below 1 lower
			// the result and can make it negative. The constant 24 must change together with the
			// number of terms.
			return DataStoredOnDevice.GameData.ProgressWorld1 +
				   DataStoredOnDevice.GameData.ProgressWorld2 +
				   DataStoredOnDevice.GameData.ProgressWorld3 +
				   DataStoredOnDevice.GameData.ProgressWorld4 +
				   DataStoredOnDevice.GameData.ProgressWorld5 +
				   DataStoredOnDevice.GameData.ProgressWorld6 +
				   DataStoredOnDevice.GameData.ProgressWorld7 +
				   DataStoredOnDevice.GameData.ProgressWorld8 +
				   DataStoredOnDevice.GameData.ProgressWorld9 +
				   DataStoredOnDevice.GameData.ProgressWorld10 +
				   DataStoredOnDevice.GameData.ProgressWorld11 +
				   DataStoredOnDevice.GameData.ProgressWorld12 +
				   DataStoredOnDevice.GameData.ProgressWorld13 +
				   DataStoredOnDevice.GameData.ProgressWorld14 +
				   DataStoredOnDevice.GameData.ProgressWorld15 +
				   DataStoredOnDevice.GameData.ProgressWorld16 +
				   DataStoredOnDevice.GameData.ProgressWorld17 +
				   DataStoredOnDevice.GameData.ProgressWorld18 +
				   DataStoredOnDevice.GameData.ProgressWorld19 +
				   DataStoredOnDevice.GameData.ProgressWorld20 +
				   DataStoredOnDevice.GameData.ProgressWorld21 +
				   DataStoredOnDevice.GameData.ProgressWorld22 +
				   DataStoredOnDevice.GameData.ProgressWorld23 +
				   DataStoredOnDevice.GameData.ProgressWorld24 
				   - 24;
		}
	}
}

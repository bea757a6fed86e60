/*
 * Badge data with string-keyed level info, integer thresholds and audio. Helpers step to the next
 * or previous level and test whether an activity count levels up from a given level.
 */
namespace CYDAVIK.PetPark.V1.Interfaces
{
	using System.Collections.Generic;

	public interface IBadgeInfo
    {
        Dictionary<string, IBadgeLevelInfo> LevelInfo { get; }
        Dictionary<string, int> LevelThresholds { get; }
        Dictionary<string, string> Audio { get; }

        string NextLevel(string currentLevel);
        string PreviousLevel(string currentLevel);
        bool DidLevelUp(string currentLevel, int activityCount);
        IBadgeInfo Copy();
    }
}

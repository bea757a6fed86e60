/*
 * Pet mood snapshot: per-interaction moods, expression, overall mood and the HearMeterValue
 * integer.
 */
namespace CYDAVIK.PetPark.V1.Interfaces
{
	using System.Collections.Generic;

	public interface IMoodInfo
    {
        Dictionary<string, string> InteractionMoods { get; }
        string Expression { get; }
        string OverallMood { get; }
        int HearMeterValue { get; }
    }
}

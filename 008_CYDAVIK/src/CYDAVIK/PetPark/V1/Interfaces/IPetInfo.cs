/*
 * Mutable pet state, filled by Populate from an IPetInfoPayload. UpdateCurrentPetValues replaces
 * mood info, meter value, expression and badge info in one call, and ValuesUpdated signals
 * changes. GivenName is the only settable property, and CleanUp ends its use.
 */
namespace CYDAVIK.PetPark.V1.Interfaces
{
    using System;
    using System.Collections.Generic;
	using UnityEngine;

	public interface IPetInfo
    {
        event Action ValuesUpdated;

        void Populate(IPetInfoPayload payload);

        long PetItemId { get; }
        long Sku { get; }
        string GivenName { get; set; }
        int MoodMeterValue { get;  }
        Dictionary<string, string> MoodInfo { get;  }
        string PetExpression { get;  }
        IPetBadgeInfo BadgeInfo { get;  }
        IAnimationInfo AnimationInfo { get;  }

        void UpdateCurrentPetValues(Dictionary<string, string> moodInfo, int moodMeterValue, string petExpression, IPetBadgeInfo badgeInfo);
		void CleanUp();
    }
}

/*
 * Pet record passed to IPetInfo.Populate: sku, images, sound, name and id, plus mood, badge and
 * animation info objects.
 */
namespace CYDAVIK.PetPark.V1.Interfaces
{
    public interface IPetInfoPayload
    {
        long Sku { get; }
        string StoreImage { get; }
        string Image { get;  }
        string Sound { get;  }
        string GivenName { get;  }
        long PetId { get;  }
        IMoodInfo MoodInfo { get;  }
        IPetBadgeInfo BadgeInfo { get;  }
        IAnimationInfo AnimationInfo { get; }
    }
}

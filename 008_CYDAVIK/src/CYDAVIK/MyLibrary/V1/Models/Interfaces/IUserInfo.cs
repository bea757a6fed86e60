/*
 * Read-only user profile, filled by Populate from a child-info payload and a separately passed
 * first-visit flag.
 */
namespace CYDAVIK.MyLibrary.V1.Models.Interfaces
{
	using Payloads.Interfaces;

    public interface IUserInfo
    {
        long Id { get; }
        string UserName { get; }
        string AvatarImagePath { get; }
        int Tickets { get; }
        bool IsFirstVisit { get; }

        void Populate(IChildInfoPayload payload, bool isFirstVisit);
    }
}

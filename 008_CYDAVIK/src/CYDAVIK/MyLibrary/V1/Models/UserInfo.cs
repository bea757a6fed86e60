/*
 * Holds the child's id, name, avatar path, ticket count and first-visit flag. LibraryModel fills
 * it once per build payload through Populate and passes the flag separately, because the payload
 * keeps it outside the child info.
 */
using CYDAVIK.MyLibrary.V1.Models.Interfaces;
using CYDAVIK.MyLibrary.V1.Payloads.Interfaces;

namespace CYDAVIK.MyLibrary.V1.Models
{
    public class UserInfo : IUserInfo
    {
        public int Tickets { get; private set; }

        public long Id { get; private set; }

        public string UserName { get; private set; }

        public string AvatarImagePath { get; private set; }

        public bool IsFirstVisit { get; private set; }

        public void Populate(IChildInfoPayload payload, bool isFirstVisit)
        {
            Id = payload.Id;
            UserName = payload.UserName;
            AvatarImagePath = payload.AvatarImagePath;
            Tickets = payload.Tickets;
            IsFirstVisit = isFirstVisit;
        }
    }
}

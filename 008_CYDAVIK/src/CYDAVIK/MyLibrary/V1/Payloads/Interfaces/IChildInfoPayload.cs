/*
 * Child profile fields carried in IBuildLibraryPayload.ChildInfo and taken by IUserInfo.Populate.
 */
namespace CYDAVIK.MyLibrary.V1.Payloads.Interfaces
{
    public interface IChildInfoPayload
    {
		long Id { get; }
        string UserName { get; }
        string AvatarImagePath { get; }
		int Tickets { get; }
	}
}

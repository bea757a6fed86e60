/*
 * One category's contents: its book records plus its key display info.
 */
namespace CYDAVIK.MyLibrary.V1.Payloads.Interfaces
{
    public interface ICategoryInfo
    {
        IBookInfo[] BookInfo { get; }
        ICategoryKeyInfo Info { get; }
    }
}

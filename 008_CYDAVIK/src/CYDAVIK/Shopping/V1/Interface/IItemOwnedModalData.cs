/*
 * Modal data for an owned item, carrying its name plus image and audio paths.
 */
using CYDAVIK.Store.IOC.Interface;

namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IItemOwnedModalData : IModalData
    {
        string itemImagePath { get; set; }
        string itemName { get; set; }
        string itemAudioPath { get; set; }
    }
}

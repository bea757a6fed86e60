/*
 * Holds the item image path, name and audio path alongside the inherited modal data.
 */
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Shopping.V1.Interface;

namespace CYDAVIK.Shopping.V1
{
	public class ItemOwnedModalData : CYDAVIK.Store.IOC.ModalData, IItemOwnedModalData
	{
		public string itemImagePath { get; set; }
		public string itemName { get; set; }
		public string itemAudioPath { get; set; }
	}
}

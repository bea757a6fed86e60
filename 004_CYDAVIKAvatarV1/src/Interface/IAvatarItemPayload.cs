/*
 * Supplies one item's ids, image path, placement, hair flag and type.
 */
using UnityEngine;

namespace CYDAVIK.Avatar.V1.Interface
{
	public interface IAvatarItemPayload {
		long GetSku();
		long GetId();
		string GetPath();
		Vector2 GetOffset();
		Vector2 GetPivot();
		bool GetSpecialHair();
		string GetItemType ();
	}
}

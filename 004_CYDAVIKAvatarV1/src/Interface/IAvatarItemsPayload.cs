/*
 * Exposes a payload as a list of single-item payloads.
 */
using System.Collections.Generic;

namespace CYDAVIK.Avatar.V1.Interface
{
	public interface IAvatarItemsPayload {
		List<IAvatarItemPayload> GetAvatarPayload();
	}
}

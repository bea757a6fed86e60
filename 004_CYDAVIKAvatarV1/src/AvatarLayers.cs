/*
 * Numbers the avatar layers; the values rise in drawing order, which OrderItems follows.
 */
using UnityEngine;

namespace CYDAVIK.Avatar.V1
{
	public enum AvatarLayers : int {
		SKIN=150,
		EYES=200,
		MOUTH=250,
		NOSE=300,
		HAIR=350,
		AvatarEarringL=375,
		AvatarEarringR=380,
		GLASSES=400,
		LEGGINGS=500,
		SOCKS=550,
		SHOES=600,
		PANTS=650,
		SHIRT=700,
		DRESS=725,
		JACKET=750,
		SWEATER=775,
		COSTUME=800,
		GOWN=825,
		PET=850,
		AvatarHatCustomMask=860,
		AvatarLayerHat=875
	}
}

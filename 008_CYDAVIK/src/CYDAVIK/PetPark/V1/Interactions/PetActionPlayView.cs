/*
 * Empty view type for the play action, inheriting all behaviour from PetActionView.
 */
using CYDAVIK.PetPark.V1.Interfaces.Interactions;

namespace CYDAVIK.PetPark.V1.Interactions
{
	public class PetActionPlayView : PetActionView, IPetActionPlayView
	{
	}
}

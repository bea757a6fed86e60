/*
 * Empty view type for the petting action, inheriting all behaviour from PetActionView.
 */
using CYDAVIK.PetPark.V1.Interfaces.Interactions;

namespace CYDAVIK.PetPark.V1.Interactions
{
  public class PetActionPettingView : PetActionView, IPetActionPettingView
  {
  }
}

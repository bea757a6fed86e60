/*
 * Common base for pet action views; Kill destroys this component only, leaving its GameObject in
 * place.
 */
using CYDAVIK.PetPark.V1.Interfaces.Interactions;
using CYDAVIK.UIServices.V1.Core;
using UnityEngine;

namespace CYDAVIK.PetPark.V1.Interactions
{
	public class PetActionView : View, IPetActionView
	{
		public void Kill()
		{
			UnityEngine.Object.Destroy(this);
		}
	}
}

/*
 * Marker view for the feed action: each property names the child path under the view that it maps
 * to, covering a cursor with image and particle spawner, an animated food bowl, the bowl's front
 * detector and the food pile image.
 */
using UnityEngine;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.PetPark.V1.Interfaces.Interactions;
using UnityEngine.UI;

namespace CYDAVIK.PetPark.V1.Interactions
{
  public class PetActionFeedView : PetActionView, IPetActionFeedView
  {
    [ChildReference("Cursor")]
    public Transform Cursor { get; set; }

    [ChildReference("Cursor/Image")]
    public Image CursorImage { get; set; }

    [ChildReference("FoodBowl")]
    public Animation FoodBowl { get; set; }	

    [ChildReference("FoodBowl/FoodBowlFront")]
    public Transform FoodDetector { get; set; }

    [ChildReference("Cursor/ParticleSystem")]
    public Transform FoodSpawner { get; set; }

    [ChildReference("FoodBowl/FoodBowl/Food")]
    public Image FoodPile { get; set; }
  }
}

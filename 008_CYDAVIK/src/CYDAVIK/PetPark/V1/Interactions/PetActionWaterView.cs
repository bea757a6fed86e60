/*
 * Water view whose properties map to named children: a cursor carrying hose point A, an animated
 * bowl with its water rect and collision detector, and hose point B anchored at the view root.
 */
using UnityEngine;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.PetPark.V1.Interfaces.Interactions;
using UnityEngine.UI;

namespace CYDAVIK.PetPark.V1.Interactions
{
  public class PetActionWaterView : PetActionView, IPetActionWaterView
  {
    [ChildReference("Cursor")]
    public Transform Cursor { get; set; }

    [ChildReference("Cursor/Image")]
    public Image CursorImage { get; set; }

    [ChildReference("WaterBowl")]
    public Animation WaterBowl { get; set; }

    [ChildReference("WaterBowl/Water")]
    public RectTransform Water { get; set; }

    [ChildReference("WaterBowl/Detection-Collider")]
    public Transform WaterDetector { get; set; }

    [ChildReference("Cursor/HoseAttachPointA")]
    public Transform HoseAttachPointA { get; set; }

    [ChildReference("HoseAttachPointB")]
    public Transform HoseAttachPointB { get; set; }
  }
}

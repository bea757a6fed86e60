/*
 * Contract for the root screen view: MyLessonsController wires the back button and switches
 * between the no-lessons object, the lessons list and its filter strip.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1
{
    public interface IMyLessonsView : IView
    {
		Button ButtonBack { get; set; }
		GameObject NoLessonsAvailable { get; set; }
		GameObject LessonsList { get; set; }
		GameObject FilterButtons { get; set; }
    }
}

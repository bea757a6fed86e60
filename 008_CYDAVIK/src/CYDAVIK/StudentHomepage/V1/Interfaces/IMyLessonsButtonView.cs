/*
 * My Lessons button view exposing a new lessons icon GameObject and its text label.
 */
using CYDAVIK.UIServices.V1.Interfaces;
using TMPro;
using UnityEngine;

namespace CYDAVIK.StudentHomepage.V1.Interfaces
{
    public interface IMyLessonsButtonView : IView
    {
        GameObject NewLessonsIcon { get; set; }
        TextMeshProUGUI NewLessonsLabel { get; set; }
    }
}

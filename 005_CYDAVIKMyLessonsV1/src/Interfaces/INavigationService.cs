/*
 * Navigation hooks: the back press, opening an activity by URL and lesson id, clearing the stack,
 * and a back-button event callback that MyLessonsController assigns.
 */
using System;

namespace CYDAVIK.MyLessons.V1.Interfaces
{
    public interface INavigationService
    {
        void BackButtonPressed();
        void GoToActivity(string url, string lesson_id);
        void ClearStack();
        Action OnBackButtonEventRaised { get; set; }
    }
}

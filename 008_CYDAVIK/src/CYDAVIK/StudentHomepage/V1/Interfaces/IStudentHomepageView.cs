/*
 * Homepage view contract exposing the UI canvas and the My Lessons, Map and My Tickets buttons.
 */
using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.StudentHomepage.V1.Interfaces
{
    public interface IStudentHomepageView : IView
    {
        GameObject UICanvas { get; set; }
        Button MyLessonsButton { get; set; }
        Button MapButton { get; set; }
        Button MyTicketsButton { get; set; }
    }
}

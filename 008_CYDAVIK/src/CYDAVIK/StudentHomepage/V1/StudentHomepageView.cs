/*
 * Homepage view whose properties are bound by path to children of the prefab through
 * ChildReference. Each button path is used twice: once for the Button and once for the
 * ITapAndHoldSoundHandler on that same object. The controller also looks up the handler with
 * GetComponent when a button is pressed.
 */
namespace CYDAVIK.StudentHomepage.V1
{
    using CYDAVIK.StudentHomepage.V1.Interfaces;
    using UnityEngine;
    using UnityEngine.UI;
    using UIServices.V1.Core;

    /// <summary>
    /// Student homepage view.
    /// </summary>
    public class StudentHomepageView : UIServices.V1.Core.View, IStudentHomepageView
    {
        /// <summary>
        /// Gets or sets the UI canvas.
        /// </summary>
        /// <value>The UI canvas.</value>
        [ChildReference("Content/StudentHomepageUI")]
        public GameObject UICanvas { get; set; }

        [ChildReference("Content/Buttons/MyLessons/MyLessonsButton")]
        public Button MyLessonsButton { get; set; }

        [ChildReference("Content/Buttons/Map/MapButton")]
        public Button MapButton { get; set; }

        [ChildReference("Content/Buttons/MyTickets/MyTicketsButton")]
        public Button MyTicketsButton { get; set; }

        /// <summary>
        /// Uses the same path as MyLessonsButton, so the handler must sit on the button's own
        /// GameObject; the Map and My Tickets handlers follow the same pattern.
        /// </summary>
        [ChildReference("Content/Buttons/MyLessons/MyLessonsButton")]
        public ITapAndHoldSoundHandler MyLessonsLongPressSoundHandler { get; set; }

        [ChildReference("Content/Buttons/Map/MapButton")]
        public ITapAndHoldSoundHandler MapLongPressSoundHandler { get; set; }

        [ChildReference("Content/Buttons/MyTickets/MyTicketsButton")]
        public ITapAndHoldSoundHandler MyTicketsLongPressSoundHandler { get; set; }
    }
}

namespace CYDAVIK.StudentHomepage.V1.UI
{
    using CYDAVIK.StudentHomepage.V1.Interfaces;
    using CYDAVIK.UIServices.V1.Core;
    using TMPro;
    using UnityEngine;

    /// <summary>
    /// My lesson buton view.
    /// </summary>
    public class MyLessonsButtonView : CYDAVIK.UIServices.V1.Core.View, IMyLessonsButtonView
    {
        /// <summary>
        /// Icon shown when there are new lessons.
        /// </summary>
        /// <value>The new lessons icon.</value>
        [ChildReference("NewLessonsIcon")]
        public GameObject NewLessonsIcon { get; set; }

        /// <summary>
        /// Newly added lessons label.
        /// </summary>
        /// <value>The new lessons label.</value>
        [ChildReference("NewLessonsIcon/NewLessonsLabel")]
        public TextMeshProUGUI NewLessonsLabel { get; set; }
    }
}

namespace CYDAVIK.StudentHomepage.V1
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Fixed values of the student homepage.
    /// </summary>
    public static class Constants
    {
        public static class Homepage
        {
            /// <summary>
            /// A horizontal move longer than this many centimetres is a swipe, not a tap.
            /// </summary>
            public const float SWIPE_DETECTION_LENGTH_CM = 1f;

            /// <summary>
            /// Teacher ids the server may send; the two sprite lists below are in the same order.
            /// </summary>
            public static readonly List<string> ClassroomTeacherCharacterKeys = new List<string> { "TEACHER_WHITE", "TEACHER_BLACK", "TEACHER_ASIAN", "TEACHER_LATIN" };

            public static readonly List<string> PreKClassroomCharactersSpriteNames = new List<string> { "classroom_k_teacher_white", "classroom_k_teacher_black", "classroom_k_teacher_asian", "classroom_k_teacher_latin" };

            public static readonly List<string> FirstGradeClassroomCharactersSpriteNames = new List<string> { "classroom_1_teacher_white", "classroom_1_teacher_black", "classroom_1_teacher_asian", "classroom_1_teacher_latin" };

            /// <summary>
            /// The swipe threshold in pixels for this screen, e.g. 100 px at 254 dpi.
            /// </summary>
            public static float GetSwipeDetectionLength()
            {
                return SWIPE_DETECTION_LENGTH_CM * Screen.dpi / 2.54f;
            }
        }
    }
}

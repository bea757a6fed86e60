using UnityEngine;
using CYDAVIK.MyLessons.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1
{
    /// <summary>
    /// A new pooled row; its model is set later by the item mutator when the row is filled.
    /// </summary>
    public class LessonGroupControllerCreateRequest : ILessonGroupControllerCreateRequest
    {
        public GameObject gamobjectTarget { get; set; }
        public ILessonGroupModel model { get; set; }

        public LessonGroupControllerCreateRequest(GameObject target)
        {
            gamobjectTarget = target;
        }
    }
}

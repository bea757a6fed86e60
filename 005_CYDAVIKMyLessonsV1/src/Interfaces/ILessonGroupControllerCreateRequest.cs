/*
 * Input to ILessonGroupFactory.Create. LessonsListViewController builds one around each GameObject
 * the pooled scroller instantiates.
 */
using UnityEngine;

namespace CYDAVIK.MyLessons.V1.Interfaces
{
    public interface ILessonGroupControllerCreateRequest
    {
        GameObject gamobjectTarget { get; set; }
        ILessonGroupModel model { get; set; }
    }
}

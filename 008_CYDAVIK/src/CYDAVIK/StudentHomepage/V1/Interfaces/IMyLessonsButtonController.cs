/*
 * Marks the My Lessons button controller; it adds nothing to IViewController.
 */
using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.StudentHomepage.V1.Interfaces
{
    public interface IMyLessonsButtonController : IViewController
    {
    }
}

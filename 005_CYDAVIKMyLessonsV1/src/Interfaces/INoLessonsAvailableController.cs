/*
 * Marker interface for the controller of the no-lessons view; it adds nothing to IViewController.
 */
using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1.Interfaces
{
    public interface INoLessonsAvailableController : IViewController
    {
    }
}

/*
 * Controller for one lesson card, which receives its lesson group model through SetModel.
 */
using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1.Interfaces
{
    public interface ILessonGroupViewController : IViewController
    {
        void SetModel(ILessonGroupModel model);
    }
}

using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.UIServices.V1.Interfaces;
using CYDAVIK.MyLessons.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1
{
    /// <summary>
    /// Puts a lesson-group controller and its view on the requested row object.
    /// </summary>
    public class LessonGroupFactory : ILessonGroupFactory
    {
        [Inject] protected IViewFactory viewFactory;

        public ILessonGroupViewController Create(ILessonGroupControllerCreateRequest request)
        {
            var controller = viewFactory.Create<ILessonGroupViewController>(request.gamobjectTarget);
            if (request.model != null)
            {
                controller.SetModel(request.model);
            }
            return controller;
        }
    }
}

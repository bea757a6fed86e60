/*
 * Screen model: Populate stores a sorted payload, and MyLessons and CompletedLessons build their
 * provider lists from it on first read using Container. Both Container and Payload must be set
 * before either provider is read.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1.Interfaces
{
    public interface IMyLessonsModel
    {
        void Populate(IMyLessonsPayload payload);
        IMyLessonsPayload Payload { get; set; }
        ILessonModelProvider<ILessonGroupModel> MyLessons { get; set; }
        ILessonModelProvider<ILessonGroupModel> CompletedLessons { get; set; }
        IContainer Container { get; set; }
    }
}

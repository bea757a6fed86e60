/*
 * Carries the user and lesson info that a handler of this command needs; both are fixed at
 * construction.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.LearningPath.V2.Data;

namespace CYDAVIK.LearningPath.V2
{
    public class ShowPrizesPopupCommand : ICommand
    {
        public ShowPrizesPopupCommand( IUserInfo user, ILessonInfo lesson)
        {
            UserInfo = user;
            Lesson = lesson;
        }

        public IUserInfo UserInfo { get; private set; }
        public ILessonInfo Lesson { get; private set; }
    }
}

/*
 * Homepage button identifiers from MY_LEARNING_PATH through MASTERY_CROSSLINK; MY_LEARNING_PATH is
 * zero and so the default.
 */
namespace CYDAVIK.StudentHomepage.V1
{
    public enum StudentHomepageButtonType
    {
        MY_LEARNING_PATH,
        CLASSROOM,
        ZOO,
        MAP,
        FARM,
        WHATSNEW,
        FEATURED_ACTIVITIES,
        JUST_FOR_ME,
        THINGS_TO_DO,
        BASICS,
        POPUP,
        MASTERY_CROSSLINK
    }
}

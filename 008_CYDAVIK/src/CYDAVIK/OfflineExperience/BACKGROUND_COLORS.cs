/*
 * Keys used to choose an offline experience background color.
 */
namespace CYDAVIK.OfflineExperience
{
    public enum BACKGROUND_COLORS
    {
        MY_DONWLOADS,
        MY_FAVORITES,
        MY_LESSONS,
        RELATED_ACTIVITIES,
        REORDER_MODE
    }
}

/*
 * Next activity's display and link strings; PathId and LessonId are strings here, unlike
 * IBookInfo's numeric ids.
 */
namespace CYDAVIK.PetPark.V1.Interfaces
{
	public interface INextActivityInfo
    {
        string IconText { get;  }
        string Url { get;  }
        string Icon { get; }
        string Sound { get; }
        string PathId { get; }
        string LessonId { get; }
        INextActivityInfo Copy();
    }
}

/*
 * Contract for one activity's data as it arrives in the lessons payload, grouped per lesson in
 * IMyLessonsPayload.ActivityInfo. It has only getters and setters and no behaviour.
 */
using System;

namespace CYDAVIK.MyLessons.V1.Interfaces
{
    public interface IActivityInfo
    {
        string Id { get; set; }
		string Type { get; set; }
        string Metatype { get; set; }
        string Description { get; set; }
        string Icon { get; set; }
        string IconText { get; set; }
        string Url { get; set; }
        string Sound { get; set; }
        string IconOriginal { get; set; }
        bool Completed { get; set; }
        int Completion_count { get; set; }
    }
}

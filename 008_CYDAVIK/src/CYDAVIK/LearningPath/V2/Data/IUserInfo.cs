/*
 * A user's progress on a path: path id, percent, last activity played, name, avatar, sprite sheet
 * and point index.
 */
using CYDAVIK.LearningPath.V2.Payload;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2.Data
{
    public interface IUserInfo
    {
        int PathId { get; }
        int Percent { get; }
        int LastActivityPlayed { get; }
        string Username { get; }
        string Avatar { get; }
        string SpriteSheet { get; }
        int PointIndex { get; }

        /// <summary>
        /// Prize storage and lookup per lesson id; the Try form reports whether a prize is stored.
        /// </summary>
        bool TryGetLessonPrize(int lessonId, out ILessonPrizeInfo prizeInfo);
        void SetLessonPrize(int lessonId, ILessonPrizeInfo prizeInfo);
    }
}

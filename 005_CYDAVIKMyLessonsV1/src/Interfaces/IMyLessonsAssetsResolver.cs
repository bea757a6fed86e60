/*
 * Loads assets asynchronously as promises: the lesson group and activity prefabs, and an activity
 * thumbnail texture by URL. LessonsListViewController waits on the lesson group prefab before it
 * builds the list.
 */
using UnityEngine;
using CYDAVIK.Promises.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1.Interfaces
{
    public interface IMyLessonsAssetsResolver
    {
        IPromise<GameObject> GetLessonGroupPrefab();
        IPromise<GameObject> GetActivityPrefab();
        IPromise<Texture2D> GetActivityThumbnail(string url);
    }
}

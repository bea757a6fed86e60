/*
 * A lazily created singleton that keeps one GameObjectPool per component type. Each pool is built
 * on first request from a prefab loaded by name from Resources. Only the types listed in
 * _prefabNames are supported; any other type logs an error and returns null. DestroyAll drops
 * every pool and the instance, so the next Instance access starts empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Assessments.V1.MyActivity
{
    public class MyActivityObjectPoolManager
    {
        private static MyActivityObjectPoolManager _instance;

        private Dictionary<Type, GameObjectPool> _gameObjectPools = new Dictionary<Type, GameObjectPool>();

        private Dictionary<Type, string> _prefabNames = new Dictionary<Type, string>()
        {
            {typeof(MyActivityActivityListElement), "MyActivityActivityListElement"},
            {typeof(MyActivityAssessmentListElement), "MyActivityAssessmentListElement"}
        };

        public static MyActivityObjectPoolManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MyActivityObjectPoolManager();
                }

                return _instance;
            }
        }

        public T GetNextGameObjectOfType<T>() where T : MonoBehaviour
        {
            GameObjectPool pool;
            // The pool for a type is created on the first request and reused by every later
            // request for the same type.
            if (!_gameObjectPools.TryGetValue(typeof(T), out pool))
            {
                if (!_prefabNames.ContainsKey(typeof(T)))
                {
                    Debug.LogError("Type not supported for object pooling.");
                    return null;
                }
                pool = new GameObjectPool(Resources.Load(_prefabNames[typeof(T)]) as GameObject);
                _gameObjectPools.Add(typeof(T), pool);
            }
            return pool.GetAvailableGameObject().GetComponent<T>();
        }


        /// <summary>
        /// T must match the type used when getting the object; if that type has no pool yet, the
        /// release is silently ignored.
        /// </summary>
        public void ReleaseGameObject<T>(GameObject gameObject, bool isDestroyed = false)
        {
            GameObjectPool pool;
            if (_gameObjectPools.TryGetValue(typeof(T), out pool))
            {
                pool.ReleaseGameObject(gameObject, isDestroyed);
            }
        }

        public void DestroyAll()
        {
            // Only the references are dropped; no pool method is called, so objects already handed
            // out stay in the scene.
            _gameObjectPools.Clear();
            _instance = null;
        }
    }
}

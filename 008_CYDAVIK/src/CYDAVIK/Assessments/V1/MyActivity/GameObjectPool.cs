/*
 * Keeps reusable instances of one prefab. GetAvailableGameObject hands out a released instance
 * when there is one, or instantiates a new one, and marks it in use. ReleaseGameObject then
 * returns it for reuse.
 */
using System.Collections.Generic;
using CYDAVIK.Core.Utils.V2;
using UnityEngine;

namespace CYDAVIK.Assessments.V1.MyActivity
{
	public class GameObjectPool
	{
		private GameObject _prefabGameObject;
		private List<GameObject> _inUse = new List<GameObject>();
		private List<GameObject> _available = new List<GameObject>();
		
		public GameObjectPool(GameObject prefabGameObject)
		{
			_prefabGameObject = prefabGameObject;
		}

		public void ReleaseGameObject(GameObject gameObject, bool isDestroyed)
		{
			// Only objects this pool handed out go back to the available list. Destroyed ones are
			// dropped, so a dead instance is never handed out again.
			if (_inUse.Remove(gameObject) && !isDestroyed)
			{
				_available.Add(gameObject);
			}
		}

		public GameObject GetAvailableGameObject()
		{
			GameObject go;
			do
			{
				this.GetNextPooledObject(out go);
			} while (go == null);

			_inUse.Add(go);
			return go;
		}
		
		private void GetNextPooledObject(out GameObject poolObject)
		{
			if (_available.Count > 0)
			{
				// Index 0 holds the earliest released instance, so reuse is first-in, first-out.
				poolObject = _available[0];
				_available.RemoveAt(0);
			}
			else
			{
				poolObject = GameObject.Instantiate(_prefabGameObject);
			}
		}
	}
}

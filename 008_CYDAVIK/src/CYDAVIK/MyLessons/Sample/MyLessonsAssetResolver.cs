using System;
using System.Collections;
using CYDAVIK.MyLessons.V1.Interfaces;
using CYDAVIK.Promises.V1.Core;
using CYDAVIK.Promises.V1.Interfaces;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.MyLessons.Sample {
	public class MyLessonsAssetResolver : MonoBehaviour, IMyLessonsAssetsResolver {
		private Coroutine activeCoroutine;

		public IPromise<GameObject> GetLessonGroupPrefab()
		{
			var promise = new Promise<GameObject>();
			StartCoroutine(GetLessonGroupPrefabCoroutine(promise));

			return promise;
		}

		private IEnumerator GetLessonGroupPrefabCoroutine( IPromise<GameObject> promise ) {
			
			// Waiting one frame means the promise is never settled before GetLessonGroupPrefab
			// returns it.
			yield return null;

			var gameobject = Resources.Load<GameObject>("MyLessons/LessonGroup");

			if (promise != null && gameobject != null) {
				promise.Resolve(gameobject);
			} else {
				promise.Fail(new Exception("LessonGroup prefab not found"));
			}
		}


		public IPromise<GameObject> GetActivityPrefab() {

			var promise = new Promise<GameObject>();
			StartCoroutine( GetActivityPrefabCoroutine( promise ) );
			
			return promise;


		}

		private IEnumerator GetActivityPrefabCoroutine( IPromise<GameObject> promise ) {

			yield return null;

			var gameobject = Resources.Load<GameObject>("MyLessons/MyLessonsActivity");



			if (gameobject != null) {
				promise.Resolve(gameobject);
			} else {
				promise.Fail(new Exception("Activity prefab not found"));
			}
	
		}

		public IPromise<Texture2D> GetActivityThumbnail( string url ) {
			var promise = new Promise<Texture2D>();

			// The coroutine handle is captured so a cancel request can stop the download; the
			// promise is then neither resolved nor failed here.
			var current = StartCoroutine(GetActivityThumbnailCoroutine2( url, promise) );

			promise.CancelRequested += (sender,e)=> {
				StopCoroutine(current);
			};
			return promise;
		}

		private IEnumerator GetActivityThumbnailCoroutine2( string url, IPromise<Texture2D> promise ) {
			// The address is the "site_root_url" domain, then '/', then url unchanged, so a url
			// that already starts with '/' gives a double slash.
			using(var www = new WWW( WebServicesWrapper.instance.GetDomainWithKey( "site_root_url" ) + '/' + url ) ) {
				yield return www;

				if (!string.IsNullOrEmpty(www.error)) {
					promise.Fail(new Exception(www.error));
					yield break;
				}
				var texture = www.texture;
				if (texture != null) {
					promise.Resolve(texture);
				} else {
					promise.Fail(new Exception("Thumbnail not found"));
				}
			}
		}
	}
}

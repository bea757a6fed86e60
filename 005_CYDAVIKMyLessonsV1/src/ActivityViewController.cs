using UnityEngine;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.MyLessons.V1.Interfaces;
using CYDAVIK.Promises.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1
{
	/// <summary>
	/// Shows one activity (title, thumbnail, completion) and opens it for its lesson when pressed.
	/// A pooled tile is re-filled by SetModel; a thumbnail still loading for the old activity is cancelled.
	/// </summary>
	public class ActivityViewController : ViewController<IActivityView>, IActivityViewController
	{
		[Inject] protected IMyLessonsAssetsResolver assetResolver;
		[Inject] protected INavigationService navigationService;

		private IActivityModel model;
		private IPromise<Texture2D> thumbnailPromise;

		public RectTransform Rect { get { return transform as RectTransform; } }

		public void SetModel(IActivityModel model)
		{
			this.model = model;
			IActivityInfo info = model.ActivityInfo;

			View.Title.Text = info.Description;
			View.CompleteCount.SetActive(info.Completion_count > 0);
			View.CompleteCountText.Text = info.Completion_count.ToString();
			View.Background.SetActive(!info.Completed);
			View.CompletedBackground.SetActive(info.Completed);

			View.GoToActivityButton.onClick.RemoveListener(OnGoToActivity);
			View.GoToActivityButton.onClick.AddListener(OnGoToActivity);

			if (thumbnailPromise != null)
			{
				thumbnailPromise.Cancel();
			}
			View.Thumbnail.texture = null;
			var promise = assetResolver.GetActivityThumbnail(info.Icon);
			thumbnailPromise = promise;
			promise.Then((Texture2D texture) =>
			{
				if (thumbnailPromise == promise)
				{
					View.Thumbnail.texture = texture;
				}
			});
		}

		private void OnGoToActivity()
		{
			navigationService.GoToActivity(model.ActivityInfo.Url, model.LessonId);
		}
	}
}

using System;
using UnityEngine;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.UIServices.V1.Interfaces;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.MyLessons.V1.Interfaces;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Events;

namespace CYDAVIK.MyLessons.V1
{
	/// <summary>
	/// One lesson row: title, new/completed marks, assigned date, and its activities in a pooled
	/// scroller built once the activity prefab resolves. A pooled row is re-filled by SetModel.
	/// </summary>
	public class LessonGroupViewController : ViewController<ILessonGroupView>, ILessonGroupViewController
	{
		[Inject] protected IMyLessonsModel myLessonsModel;
		[Inject] protected IMyLessonsAssetsResolver assetResolver;
		[Inject] protected IActivityViewFactory activityViewFactory;

		private ILessonGroupModel model;
		private IPooledScrollRect activityScroller;
		private IActivityItemMutator mutator;

		public override void OnViewSetup(IView view)
		{
			base.OnViewSetup(view);
			assetResolver.GetActivityPrefab()
			.Catch(e => Debug.LogErrorFormat("Could not find gameobject: {0}", e))
			.Then((GameObject prefab) =>
			{
				// A row that a filter's change destroyed before its prefab came takes nothing.
				if (View.ScrollRect == null) return;
				activityScroller = myLessonsModel.Container.Resolve<IPooledScrollRect>(View.ScrollRect.gameObject);
				mutator = myLessonsModel.Container.Resolve<IActivityItemMutator>();
				activityScroller.ItemMutator = mutator;
				activityScroller.ItemPrefab = prefab.transform as RectTransform;
				activityScroller.ItemInstantiated += OnActivityInstantiated;
				ShowActivities();
			});
		}

		public void SetModel(ILessonGroupModel model)
		{
			this.model = model;
			ILessonInfo info = model.LessonInfo;
			bool completed = !string.IsNullOrEmpty(info.CompletedTimestamp);

			View.LessonTitle.Text = info.Name;
			View.NewLessonRibbon.SetActive(info.NewLesson && !completed);
			View.CompleteLessonIcon.SetActive(completed);
			View.NormalBackground.SetActive(!completed);
			View.CompletedBackground.SetActive(completed);
			View.AssignedTime.Text = FormatTimestamp(info.AssignedTimestamp);
			ShowActivities();
		}

		private void ShowActivities()
		{
			if (activityScroller == null || model == null)
			{
				return;
			}
			mutator.SetDataProvider(model.Activities);
			activityScroller.ModelProvider = model.Activities;
			activityScroller.Clear();
			activityScroller.RecreateItems();
		}

		private void OnActivityInstantiated(object sender, GameObjectInstantiatedEventArgs e)
		{
			activityViewFactory.Create(new ActivityViewFactoryRequest { Target = e.GameObject });
		}

		/// <summary>
		/// Unix seconds as a date, e.g. "1500000000" gives "07/14/2017"; other text is shown as is.
		/// </summary>
		private static string FormatTimestamp(string timestamp)
		{
			long seconds;
			if (!long.TryParse(timestamp, out seconds))
			{
				return timestamp;
			}
			return DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime.ToString("MM/dd/yyyy");
		}
	}
}

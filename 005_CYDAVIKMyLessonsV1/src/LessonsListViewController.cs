/*
 * Drives the lessons list. Once the lesson group prefab resolves, it resolves a pooled scroller on
 * the list's ScrollRect, wires the lesson group mutator and the current-lessons provider, applies
 * the filter remembered in a static field, and hides the spinner. The two toggles switch both the
 * scroller and the mutator between the model's current and completed providers, then clear and
 * recreate the items. Each GameObject the scroller instantiates gets a lesson group controller
 * from the factory, and scrolling keeps the title background and filter strip at fixed offsets
 * from the content.
 */
using UnityEngine;
using CYDAVIK.UIServices.V1.Interfaces;
using CYDAVIK.MyLessons.V1.Interfaces;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Events;
using UnityEngine.UI;

namespace CYDAVIK.MyLessons.V1
{
	public class LessonsListViewController : ViewController<ILessonsListView>, ILessonsListViewController
	{
		[Inject]protected IMyLessonsModel model;
		[Inject]protected IMyLessonsAssetsResolver assetResolver;
		[Inject]protected ILessonGroupFactory lessonGroupFactory;
		[Inject]protected ILoadingIndicatorService loadingIndicator;
		
		/// <summary>
		/// Holds only the controller created most recently; each instantiated item overwrites it.
		/// </summary>
		private ILessonGroupViewController lessonGroupController;
		/// <summary>
		/// Stays null until the prefab promise resolves. Both Select methods treat null as not
		/// ready and only record the requested filter.
		/// </summary>
		private IPooledScrollRect pooledScroller;
		/// <summary>
		/// Label colours: white for the selected toggle's text, this green for the unselected one.
		/// </summary>
		private Color GREEN = new Color(0 , 0.48828125f, 0.10588235f, 1); 
		private Color WHITE = new Color(1, 1, 1, 1);
		private ILessonGroupItemMutator mutator;

		enum LessonsFilterState 
		{
			MY_LESSONS,
			COMPLETED_LESSONS
		}
		/// <summary>
		/// The filter the scroller currently shows. It starts at MY_LESSONS to match the provider
		/// assigned in Setup, so the first SelectMyLessons call returns without rebuilding.
		/// </summary>
		private LessonsFilterState currentFilter = LessonsFilterState.MY_LESSONS;

		/// <summary>
		/// Static, so the last chosen filter outlives this controller and is reapplied the next
		/// time a list is set up. ResetLessonsTab sets it back to MY_LESSONS.
		/// </summary>
		private static LessonsFilterState savedFilterState = LessonsFilterState.MY_LESSONS;

		/// <summary>
		/// Activates the GameObject straight after Setup returns. Scroller configuration finishes
		/// later, when the prefab promise resolves.
		/// </summary>
		public override void OnViewSetup (IView view)
		{
			base.OnViewSetup (view);
			Setup();			
			gameObject.SetActive (true);
		}

		private void Setup()
		{
			// Async calls to resolve game objects.

			this.assetResolver.GetLessonGroupPrefab()
			.Catch
			( e => 
				{
					Debug.LogErrorFormat("Could not find gameobject: {0}",e);
				}
			)
			.Then
			(
				(GameObject prefab) => 
				{
					//INIT SCROLLER

					this.pooledScroller = model.Container.Resolve<IPooledScrollRect>(View.LessonsScrollRect.gameObject);

					// The mutator and the scroller's ModelProvider always point at the same
					// provider, and both Select methods swap them together.
					mutator = model.Container.Resolve<ILessonGroupItemMutator>();
					mutator.SetDataProvider(model.MyLessons);
					pooledScroller.ItemMutator = mutator;


					pooledScroller.ModelProvider = model.MyLessons;
					pooledScroller.ItemSpacing = 30;
					pooledScroller.Padding = new UnityEngine.RectOffset(0,0,215,0);
					// The as-cast gives null if the prefab root has no RectTransform.
					pooledScroller.ItemPrefab = prefab.transform as RectTransform;
					// Subscribed before any filter is applied, so items created by a later
					// RecreateItems also get controllers.
					pooledScroller.ItemInstantiated += OnLessonInstantiated;
					this.View.LessonsScrollRect.onValueChanged.AddListener(OnSelectorScrollValueChange);

					// currentFilter is still MY_LESSONS here, so only a saved COMPLETED_LESSONS
					// choice swaps providers and rebuilds. If setting isOn changes the toggle, its
					// listener recolours the label and calls Select again, which returns early
					// because currentFilter already matches.
					if(savedFilterState == LessonsFilterState.MY_LESSONS)
					{
						SelectMyLessons();
						this.View.MyLessons.isOn = true;
					}
					else
					{
						SelectCompletedLessons();
						this.View.CompletedLessons.isOn = true;
					}

					// This is the success-path hide for the spinner; MyLessonsController hides it
					// on failure, on timeout and when there are no lessons.
					this.loadingIndicator.ShowLoadingSpinner(false, "MyLessons");
				}
			);


			// Turning a toggle off only recolours its label green; turning it on recolours the
			// label white and switches the filter.
			this.View.MyLessons.onValueChanged.AddListener((bool isSelected) => {
				this.View.MyLessonsText.Color = isSelected? WHITE:GREEN;
				if(isSelected == false)
				{
					return;
				}
				SelectMyLessons();
			});

			this.View.CompletedLessons.onValueChanged.AddListener((bool isSelected) => {
				this.View.CompletedLessonsText.Color = isSelected? WHITE:GREEN;
				if(isSelected == false)
				{
					return;
				}
				SelectCompletedLessons();
			});
		}

		/// <summary>
		/// Changes only the two filter fields and leaves the scroller as it is, so the reset shows
		/// at the next Setup. MyLessonsController calls this from the navigation back-button event.
		/// </summary>
		public void ResetLessonsTab()
		{
			currentFilter = LessonsFilterState.MY_LESSONS;
			savedFilterState = LessonsFilterState.MY_LESSONS;
		}

		/// <summary>
		/// Before the scroller exists, only remembers the choice for Setup to apply. Afterwards it
		/// returns early if current lessons are already shown; otherwise it repoints the provider
		/// and mutator, clears and recreates the items, and records the filter in both fields.
		/// </summary>
		private void SelectMyLessons()
		{
			if(this.pooledScroller == null)
			{
				savedFilterState = LessonsFilterState.MY_LESSONS;
				return;
			}

			if(currentFilter == LessonsFilterState.MY_LESSONS)
			{
				return;
			}

			// The provider and mutator are swapped before Clear and RecreateItems so that the
			// rebuilt items read the new list.
			this.pooledScroller.ModelProvider = model.MyLessons;
			mutator.SetDataProvider(model.MyLessons);
			this.pooledScroller.Clear ();
			this.pooledScroller.RecreateItems ();

			currentFilter = LessonsFilterState.MY_LESSONS;
			savedFilterState = LessonsFilterState.MY_LESSONS;
		}

		/// <summary>
		/// Mirror of SelectMyLessons for completed lessons. The first read of
		/// model.CompletedLessons builds that provider lazily.
		/// </summary>
		private void SelectCompletedLessons()
		{
			if(this.pooledScroller == null)
			{
				savedFilterState = LessonsFilterState.COMPLETED_LESSONS;
				return;
			}

			if(currentFilter == LessonsFilterState.COMPLETED_LESSONS)
			{
				return;
			}

			this.pooledScroller.ModelProvider = model.CompletedLessons;
			mutator.SetDataProvider(model.CompletedLessons);
			this.pooledScroller.Clear ();
			this.pooledScroller.RecreateItems ();

			currentFilter = LessonsFilterState.COMPLETED_LESSONS;
			savedFilterState = LessonsFilterState.COMPLETED_LESSONS;
		}

		/// <summary>
		/// Runs for each GameObject the pooled scroller instantiates and wraps that GameObject in a
		/// lesson group controller built by the factory.
		/// </summary>
		private void OnLessonInstantiated(object sender, GameObjectInstantiatedEventArgs e)
		{
			//add into the scroll list
			this.lessonGroupController = this.lessonGroupFactory.Create(new LessonGroupControllerCreateRequest(e.GameObject));

		}

		/// <summary>
		/// Keeps the title background 109 units and the filter strip 124 units below the content's
		/// anchored y, leaving x unchanged. Example: a content y of 300 puts the title at 191 and
		/// the filters at 176.
		/// </summary>
		private void OnSelectorScrollValueChange(Vector2 arg0)
		{
			this.View.TitleBackground.anchoredPosition = new Vector2(this.View.TitleBackground.anchoredPosition.x, (this.View.LessonsContainer.transform as RectTransform).anchoredPosition.y - 109f);
			this.View.FilterButton.anchoredPosition = new Vector2(this.View.FilterButton.anchoredPosition.x, (this.View.LessonsContainer.transform as RectTransform).anchoredPosition.y - 124f);
			
		}
	}
}

using CYDAVIK.IOC.V1.Assets;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.LearningPath.V2.Core;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
	/// <summary>
	/// Base class to help with creating internal Views from a context of a parent view.
	/// Holds the property for the view factory
	/// Creates views and sets parents for views if that is needed.
	/// </summary>
	public abstract class LearningPathViewControllerBase<T> : ViewController<T>, ILearningPathViewController where T : ILearningPathView
	{
		#region Injected Fields
		[Inject]
		protected IViewFactory _viewFactory = null;

		[Inject]
		private IAnalyticsDispatcher _analyticsDispatcher = null;
		#endregion

		#region ILearningPathViewController

		/// <summary>
		/// Generic methods to set the parent game object that the view is housed in
		/// </summary>
		public void SetParent(UnityEngine.GameObject parentGo)
		{
			// Resetting local position and scale after reparenting places the view at the parent's
			// origin at unit scale, whatever its world transform was before.
			View.transform.SetParent(parentGo.transform);
			View.transform.localPosition = Vector3.zero;
			View.transform.localScale = Vector3.one;
		}

		/// <summary>
		/// Helper function to instantiate a new view of a specific type
		/// </summary>
		protected V CreateView<V>(GameObject container ) where V : ILearningPathViewController
		{
			V viewController = _viewFactory.Create<V>();
			viewController.SetParent(container);

			return viewController;
		}

		/// <summary>
		/// Helper function to add a new view of a speific type based of the targeted view
		/// </summary>
		protected V CreateViewOn<V>(GameObject targetGo) where V : ILearningPathViewController
		{
			V viewController = _viewFactory.Create<V>(targetGo);

			return viewController;
		}

		#endregion

	}
}

using System;
using CYDAVIK.UIServices.V1.Events;
using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.Assessments.V1.Core
{
	/// <summary>
	/// Extends the view controller interface to make it easier to access the view
	/// </summary>
	public class ASMTViewController<T> : ASMTViewController where T : IView
	{
		protected T View
		{
			get;
			set;
		}

		/// <summary>
		/// Base registration has to run first so the destroy hook is in place; the cast throws if
		/// the view is not a T.
		/// </summary>
		public override void OnViewSetup(IView view)
		{
			base.OnViewSetup(view);
			
			View = (T)view;
		}
	}

	/// <summary>
	/// This should always be preferred as our base view controller which implements the IDisposable interface so the
	/// IViewFactory can correctly dispose each view controller
	/// </summary>
	public class ASMTViewController : IViewController, IDisposable
	{
		~ASMTViewController()
		{
			Dispose(false);
		}

		public virtual void OnViewSetup(IView view)
		{
			// Each call adds another handler, so setting up twice makes OnViewDestroy run twice.
			view.Destroyed += ViewDestroyed;
		}
		
		protected void ViewDestroyed(object sender, ViewDestroyedEventArgs e)
		{
			OnViewDestroy();
		}

		public virtual void OnViewDestroy()
		{
			
		}

		protected void OnDestroy()
		{
			Dispose();
		}

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool isDisposing)
		{
			
		}
	}
}

/*
 * Typed controller base that keeps the view cast to T; the cast throws if the view it is given is
 * not a T.
 */
namespace CYDAVIK.UIServices.V1.Core
{
    using CYDAVIK.UIServices.V1.Interfaces;

    public class ViewController<T> : ViewController where T : IView
    {
        protected T View { get; set; }

        public override void OnViewSetup(IView view)
        {
            base.OnViewSetup(view);
            View = (T) view;
        }
    }
}

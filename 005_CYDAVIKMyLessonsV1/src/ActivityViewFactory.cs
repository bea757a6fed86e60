/*
 * Creates an activity controller and its view on the request's target through the injected view
 * factory, sets its model when one is given, and returns it.
 */
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.UIServices.V1.Interfaces;
using CYDAVIK.MyLessons.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1
{
    /// <summary>
    /// Puts an activity controller and its view on the requested object.
    /// </summary>
    public class ActivityViewFactory : IActivityViewFactory
    {
        [Inject] protected IViewFactory viewFactory;

        public IActivityViewController Create(IActivityViewFactoryRequest request)
        {
            var controller = viewFactory.Create<IActivityViewController>(request.Target);
            // Pooled tiles arrive without a model; ActivityItemMutator calls SetModel on them
            // later with the activity at their index.
            if (request.Model != null)
            {
                controller.SetModel(request.Model);
            }
            return controller;
        }
    }
}

/*
 * Builds an activity row controller from a request that carries the activity model and a target
 * GameObject.
 */
namespace CYDAVIK.MyLessons.V1.Interfaces
{
    public interface IActivityViewFactory
    {
        IActivityViewController Create(IActivityViewFactoryRequest request);
    }
}

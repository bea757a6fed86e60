/*
 * Root screen controller. SetContainer hands the dependency container to the model, which resolves
 * its providers from it.
 */
using CYDAVIK.UIServices.V1.Interfaces;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1.Interfaces
{
    public interface IMyLessonsController : IViewController
    {
        void SetContainer(IContainer container);
    }
}

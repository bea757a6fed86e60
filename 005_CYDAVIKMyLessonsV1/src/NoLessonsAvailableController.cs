/*
 * Empty-state controller with no data of its own. After base setup it only activates its
 * GameObject; MyLessonsController creates it when the payload has no lesson ids.
 */
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.UIServices.V1.Interfaces;
using CYDAVIK.MyLessons.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1
{
    public class NoLessonsAvailableController : ViewController<INoLessonsAvailableView>,INoLessonsAvailableController
    {
        public override void OnViewSetup (IView view)
		{
			base.OnViewSetup (view);			
			gameObject.SetActive (true);
		}
    }
}

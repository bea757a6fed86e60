/*
 * A page controller whose content-instantiated hook does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.Zoo
{
	public class ZooMapPage : CYDAVIK.Pages.V1.DynamicBasePage
	{
        public override void OnAllPendingContentInstantiated()
        {

        }
    }
}

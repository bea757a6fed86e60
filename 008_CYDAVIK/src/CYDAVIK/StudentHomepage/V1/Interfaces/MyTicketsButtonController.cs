/*
 * Shows one of three ticket graphics on the My Tickets button, chosen at random each time the view
 * is set up. OnViewSetup first fills the images list from the view's three Graphic references,
 * then hides all three and activates one. That one also becomes the button's target graphic, so
 * the button's tint transitions apply to the icon that is visible.
 */
namespace CYDAVIK.StudentHomepage.V1.Interfaces
{
    using System.Collections.Generic;
    using CYDAVIK.Core.Synapse.V1;
    using CYDAVIK.KrakenIoc.Core.V1;
    using CYDAVIK.UI.V1;
    using CYDAVIK.UIServices.V1.Core;
    using CYDAVIK.UIServices.V1.Interfaces;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// My tickets view controller.
    /// </summary>
    public class MyTicketsButtonController : ViewController<IMyTicketsButtonView>, IMyTicketsButtonController
    {
        private List<Graphic> images = new List<Graphic>();

        public override void OnViewSetup(IView view)
        {
            base.OnViewSetup(view);

            PopulateList();

            RandomizeImage();
        }

        public override void OnViewDestroy()
        {
            base.OnViewDestroy();
        }

        protected virtual void PopulateList()
        {
            images.Add(View.Tickets1);
            images.Add(View.Tickets2);
            images.Add(View.Tickets3);
        }

        protected virtual void RandomizeImage()
        {
            for(int i = 0; i < 3; i++)
            {
                images[i].gameObject.SetActive(false);
            }

            // The integer overload of Random.Range excludes its upper bound, so randomNum is 0, 1
            // or 2, matching the three entries that PopulateList adds.
            int randomNum = Random.Range(0, 3);
            View.MyTicketsButton.targetGraphic = images[randomNum];
            images[randomNum].gameObject.SetActive(true);
        }
    }
}

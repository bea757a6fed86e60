/*
 * Exposes the top bar's back and home buttons, adds titled breadcrumbs that are returned as
 * buttons, and clears the breadcrumbs.
 */
using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine.UI;

namespace CYDAVIK.Assessments.V1
{
    public interface ITopBarView : IView
    {

        Button BackButton { get; }

        Button HomeButton { get; }

        Button AddBreadCrumb(string title);

        void ClearBreadcrumbs();
    }
}

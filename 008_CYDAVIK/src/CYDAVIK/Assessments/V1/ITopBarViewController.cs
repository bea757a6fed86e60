/*
 * Builds breadcrumbs from a list that pairs each Action with a title string.
 */
using System.Collections.Generic;
using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.Assessments.V1
{
    public interface ITopBarViewController : IViewController
    {
        void BuildBreadcrumbs(List<Tuple<System.Action, string>> breadCrumbs);
    }
}

/*
 * An empty view type implementing ITemplateView for TemplateViewController.
 */
using CYDAVIK.UIServices.V1.Core;

namespace CYDAVIK.AE.V1
{
    public class TemplateView : View, ITemplateView
    {
    }
}

/*
 * Records which view type ViewFactory builds for a controller type, and optionally which context's
 * container resolves both.
 */
namespace CYDAVIK.UIServices.V1.Core
{
    using CYDAVIK.KrakenIoc.Core.V1;
    using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
    using CYDAVIK.UIServices.V1.Interfaces;
    using System;

    public class LinkedViewInfo
    {
        public Type ViewControllerType { get; set; }

        public Type ViewType { get; set; }

        public Type ResolvingContextType { get; set; }

        public LinkedViewInfo(Type viewControllerType, Type viewType)
        {
            this.ViewControllerType = viewControllerType;
            this.ViewType = viewType;
        }

        /// <summary>
        /// Meant to be chained on the value Link returns; Create looks the context up by this type.
        /// </summary>
        public void Scoped<TContext>() where TContext : IContext
        {
            this.ResolvingContextType = typeof(TContext);
        }
    }
}

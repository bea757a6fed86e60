/*
 * Market regions; US is 0, so it is the default value.
 */
namespace CYDAVIK.Core.V1.Utils
{
    public enum MarketLocation { US, INTERNATIONAL, CA }
}

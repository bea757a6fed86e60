/*
 * Supplies a float display size; units are left to implementers.
 */
namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IQualityService
    {
        float DisplaySize();
    }
}

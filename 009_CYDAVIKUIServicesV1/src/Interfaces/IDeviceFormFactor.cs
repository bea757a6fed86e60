/*
 * A named device form with a settable maximum edge length.
 */
namespace CYDAVIK.UIServices.V1.Interfaces
{
    public interface IDeviceFormFactor
    {
        string Name { get; set; }
        float MaxEdgeLength { get; set; }
    }
}

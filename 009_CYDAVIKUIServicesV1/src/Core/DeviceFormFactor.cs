/*
 * Names a device class by the longest screen edge, in inches, that it covers; ScreenService sorts
 * these by MaxEdgeLength to classify the screen.
 */
namespace CYDAVIK.UIServices.V1.Core
{
    using CYDAVIK.UIServices.V1.Interfaces;

    public class DeviceFormFactor : IDeviceFormFactor
    {
        public string Name { get; set; }

        public float MaxEdgeLength { get; set; }

        public DeviceFormFactor(string name, float maxEdgeLength)
        {
            this.Name = name;
            this.MaxEdgeLength = maxEdgeLength;
        }
    }
}

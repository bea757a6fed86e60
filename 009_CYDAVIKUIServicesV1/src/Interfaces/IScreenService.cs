/*
 * Screen service contract: raises aspect ratio and screen size change events, reports the screen
 * size in inches, and registers and returns device forms.
 */
using CYDAVIK.UIServices.V1.Events;
using UnityEngine;

namespace CYDAVIK.UIServices.V1.Interfaces
{
    public interface IScreenService
    {
        event AspectRatioChangedHandler AspectRatioChanged;
        event ScreenSizeChangedHandler ScreenSizeChanged;
        
        Vector2 GetScreenSizeInInches();
        void AddDeviceForm(IDeviceFormFactor deviceFormFactor);
        IDeviceFormFactor GetDeviceForm();
    }
}

/*
 * Polls the screen once per coroutine pass and raises events when the aspect ratio or the pixel
 * size changes. The constructor starts this polling, so events can fire as soon as the service
 * exists. It also classifies the screen by its longest edge in inches against device classes that
 * AddDeviceForm keeps sorted.
 */
namespace CYDAVIK.UIServices.V1.Core
{
    using CYDAVIK.CoroutineServices.V1.Core;
    using CYDAVIK.CoroutineServices.V1.Interfaces;
    using CYDAVIK.UIServices.V1.Events;
    using CYDAVIK.UIServices.V1.Interfaces;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class ScreenService : IScreenService
    {
        /// <summary>
        /// False until the first pass has stored a baseline, so the first reading raises no events.
        /// </summary>
        private bool _didInitialReading = false;
        private float _aspectRatio;
        private int _lastScreenWidth;
        private int _lastScreenHeight;

        private List<IDeviceFormFactor> _deviceFormFactors = new List<IDeviceFormFactor>();

        private readonly ICoroutineService _coroutineService;

        public event AspectRatioChangedHandler AspectRatioChanged;

        public event ScreenSizeChangedHandler ScreenSizeChanged;

        public ScreenService(ICoroutineService coroutineService)
        {
            _coroutineService = coroutineService;

            _coroutineService.RunCoroutine(CheckScreenAspectRatioCoroutine(), Segment.RealtimeUpdate);
        }

        private IEnumerator<float> CheckScreenAspectRatioCoroutine()
        {
            while (Application.isPlaying)
            {
                float updatedAspectRatio = (float) Screen.width/Screen.height;
                if (_didInitialReading)
                {
                    // Exact float comparison; a resize that keeps the ratio, such as 800x600 to
                    // 1600x1200, raises only ScreenSizeChanged.
                    if (updatedAspectRatio != _aspectRatio)
                    {
                        AspectRatioChanged?.Invoke(this, new AspectRatioChangedEventArgs());
                    }

                    if (Screen.width != _lastScreenWidth || Screen.height != _lastScreenHeight)
                    {
                        ScreenSizeChanged?.Invoke(this, new ScreenSizeChangedEventArgs());
                    }
                }
                

                // Stored after the checks, so each pass compares against the pass before it.
                _aspectRatio = updatedAspectRatio;
                _lastScreenWidth = Screen.width;
                _lastScreenHeight = Screen.height;
                _didInitialReading = true;
                yield return 0f;
            }
        }

        public Vector2 GetScreenSizeInInches()
        {
            // Clamped to at least 72, so a reported dpi of 0 still gives a finite size; for
            // example, 1080x1920 at 400 dpi is 2.7 by 4.8 inches.
            float dpi = Mathf.Max(72, Screen.dpi);

            float widthInInches = Screen.width / dpi;
            float heightInInches = Screen.height / dpi;
            return new Vector2(widthInInches, heightInInches);
        }

        public void AddDeviceForm(IDeviceFormFactor deviceFormFactor)
        {
            _deviceFormFactors.Add(deviceFormFactor);
            // Re-sorted on each add so that GetDeviceForm's first match is the smallest class that
            // fits; OrderBy is stable, so equal edges keep the order they were added in.
            _deviceFormFactors = _deviceFormFactors.OrderBy(x => x.MaxEdgeLength).ToList();
        }

        public IDeviceFormFactor GetDeviceForm()
        {
            if (_deviceFormFactors.Count == 0)
            {
                // With no classes registered, an unbounded default is added, and every screen
                // matches it.
                AddDeviceForm(new DeviceFormFactor("default", float.PositiveInfinity));
            }

            Vector2 screenSize = GetScreenSizeInInches();
            float largestEdge = Mathf.Max(screenSize.x, screenSize.y);
            for (int l = 0; l < _deviceFormFactors.Count; l++)
            {
                // Example: with classes of 7 and 13, a 4.8-inch edge matches 7 and a 10-inch edge
                // matches 13.
                if (largestEdge <= _deviceFormFactors[l].MaxEdgeLength)
                {
                    return _deviceFormFactors[l];
                }
            }

            // Reached when every class is smaller than the screen; falls back to the largest
            // class.
            return _deviceFormFactors[_deviceFormFactors.Count - 1];
        }
    }
}

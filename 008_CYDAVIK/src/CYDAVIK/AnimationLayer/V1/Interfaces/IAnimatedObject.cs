/*
 * Controls one animated object. It plays a named animation or a sequence on a numbered track, with
 * optional completion callbacks. It can also pause, stop, clear and query tracks, set a skin and
 * hit-test points, and it has events for clicks and animation events.
 */
using UnityEngine;
using System;
using CYDAVIK.Core.V1.DeviceUtils;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.AnimationLayer.V1.Interfaces
{
  public delegate void AnimationCompleteHandler();
  public delegate void AnimationEventHandler(string code);


  public interface IAnimatedObject
  {
    /// <summary>
    /// When arguments are omitted, loops is -1, there is no completion callback and the track is 0.
    /// </summary>
    void Play(
        string animationName,
        int loops = -1,
        AnimationCompleteHandler onCompleteCallback = null,
        int trackNumber = 0
    );

    void PlaySequence(string[] animationName, AnimationCompleteHandler onSequenceComplete = null,
      int tracknumber = 0);

    void Pause();

    void Stop();

    void ClearTrack(int trackNumber = 0);

    bool CheckAnimation(string animationName, int track = 0);

    bool IsTrackBusy(int track = 0);

    void SetSkin(string skinName);

    void SetEventCallBack(AnimationEventHandler callback);

    Boolean HitTest(Vector3 point);

    Boolean HitTest(Vector3 pointA, Vector3 pointB);

    event Action Clicked;

    void Kill();
  }
}

/*
 * Connects MyLessons navigation to app-wide Transmitter messages and the scene loader. The
 * constructor registers HandleSC for native back-button messages. BackButtonPressed sends that
 * same message type, and HandleSC then raises OnBackButtonEventRaised. GoToActivity arms a cookie
 * setter and sends a navigation request. ClearStack pushes a scene entry. Dispose removes the
 * listener.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.MyLessons.V1.Interfaces;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;
using CYDAVIK.UI.V1;
using TMPro;

namespace CYDAVIK.MyLessons.Sample
{
  public class MyLessonsNavigationService : INavigationService, IDisposable
  {
    public MyLessonsNavigationService()
    {
      Transmitter.instance.AddListener<NativeBackButtonPressedSC>(HandleSC);
    }

    public Action OnBackButtonEventRaised { get; set; }

    public void BackButtonPressed()
    {
      Transmitter.instance.Send<NativeBackButtonPressedSC>(new NativeBackButtonPressedSC());
    }

    public void GoToActivity(string url, string lessonID)
    {
      // The local is dropped here, but the setter stays alive through its webview subscription and
      // writes cookies after the next load.
      MyLessonsCookieSetter cookieSetter = new MyLessonsCookieSetter(lessonID);

      // Appends with "&", so url must already have a query string. For example, "h/a?x=1" with
      // lesson "42" becomes
      // "h/a?x=1&member_lesson_id=42&frameless=true&continueTo=/html5/abc/myactivities".
      url = url + $"&member_lesson_id={lessonID}&frameless=true&continueTo=/html5/abc/myactivities";
      Debug.Log($"GOING TO ACTIVITY: {url}");

      Dictionary<string, string> cookies = new Dictionary<string, string>
      {
        { "continueTo", "/html5/abc/myactivities"},
        { "lessonid", $"{lessonID}" },
        { "member_lesson_id", $"{lessonID}" }
      };

      NavigationEventRequestedSC sc = new NavigationEventRequestedSC(url, cookies, false);
      Transmitter.instance.Send<NavigationEventRequestedSC>(sc);
    }

    public void ClearStack()
    {
      // Records a MyLessons entry whose last scene is StudentHomepageMain, with empty parameters.
      NavigationEventRequestedSC sc = new NavigationEventRequestedSC();
      sc.m_scene = "MyLessons";
      sc.m_lastScene = "StudentHomepageMain";
      sc.m_parameters = new Dictionary<string, string>();
      SceneLoader.instance.AddActionIntoStack(sc);
    }

    public void HandleSC( NativeBackButtonPressedSC command)
    {
      Debug.Log("Back button pressed");
      // The null check covers the case where no handler has been assigned.
      if (OnBackButtonEventRaised != null)
      {
        OnBackButtonEventRaised();
      }
    }

    /// <summary>
    /// Must be called to stop this instance from receiving back-button messages.
    /// </summary>
    public void Dispose()
    {
      Transmitter.instance.RemoveListener<NativeBackButtonPressedSC>(HandleSC);
    }
  }
}

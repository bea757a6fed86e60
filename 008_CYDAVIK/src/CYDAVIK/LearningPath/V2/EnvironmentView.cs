/*
 * Builds the scene view for one learning-path environment. It finds the path start, the path end
 * and the dot objects by child path, shows or hides the next and previous buttons, and hooks each
 * hotspot child to a handler that dispatches a facts-popup command with the hotspot's name and
 * RectTransform. Init runs the base view setup before MapHotspots, which reads the
 * HotspotsContainer reference. The small command classes beside it are payload or marker types
 * sent through the shared command dispatcher.
 */
using System;
using System.Collections;
using CYDAVIK.UI.V1;
using CYDAVIK.IOC.V1.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CYDAVIK.KrakenIoc.Core.V1;
using System.Collections.Generic;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.LearningPath.V2
{
  /// <summary>
  /// Carries the selected prize's info and its texture, both set once in the constructor and
  /// read-only afterwards.
  /// </summary>
  public class PrizesPopupSelectedPrizeChangedCommand : ICommand
  {
    public PrizesPopupSelectedPrizeChangedCommand(Data.ILessonPrizeInfo prizeInfo, Texture image)
    {
      PrizeInfo = prizeInfo;
      Image = image;
    }

    public Data.ILessonPrizeInfo PrizeInfo { get; private set; }
    public Texture Image { get; private set; }
  }

  public class ShowPathDotPopup : ICommand
  {
    public ShowPathDotPopup(int dotIndex, Data.ILearningPathPointInfo point)
    {
      // Noop
    }
  }

  /// <summary>
  /// Empty commands carry no data; listeners subscribe by type, as AddListener&lt;T&gt; in the
  /// controller shows, so the type alone is the message.
  /// </summary>
  public class EnvironmentAssetBundleLoadedCommand : ICommand
  {
  }

  public class UIAssetBundleLoadedCommand : ICommand
  {
  }

  public class InitializeEnvironmentCommand : ICommand
  {
  }

  public class EnvironmentInitializedCommand : ICommand
  {
  }

  public class EnvironmentView : View, IEnvironmentView
  {
    [Inject] private ICommandDispatcher _commandDispatcher;

    [ChildReference("Viewport/PathDotsContainer/PathStart")]
    private GameObject _pathStart;

    [ChildReference("Viewport/PathDotsContainer/PathEnd")]
    private GameObject _pathEnd;

    [ChildReference("Viewport/BackgroundContainer/NextButton")]
    private Button _nextButton;

    [ChildReference("Viewport/BackgroundContainer/PreviousButton")]
    private Button _previousButton;

    [ChildReference("Viewport/PathDotsContainer")]
    private GameObject _pathDotsContainer;

    /// <summary>
    /// Maps a hotspot name to every hotspot child with that name, so duplicate names share one key
    /// and each object stays in the list.
    /// </summary>
    private readonly Dictionary<string, List<GameObject>> _hotspotLookup = new Dictionary<string, List<GameObject>>();

    [ChildReference("Viewport/HotSpotsContainer")]
    public GameObject HotspotsContainer
    {
      get; protected set;
    }

    public Vector3 PathStartWorldPosition
    {
      get { return _pathStart.transform.position; }
    }

    public Vector3 PathEndWorldPosition
    {
      get { return _pathEnd.transform.position; }
    }

    public GameObject GetPathDot(int index)
    {
      // Indexes the container's children directly, including the start and end markers; an index
      // at or past childCount yields null.
      return index < _pathDotsContainer.transform.childCount ? _pathDotsContainer.transform.GetChild(index).gameObject : null;
    }

    public int PathDotCount
    {
      get { return _pathDotsContainer.transform.childCount; }
    }

    public bool CanMoveToNextEnvironment
    {
      // activeInHierarchy reports false while any parent is inactive, even after the setter
      // activated the button itself.
      get { return _nextButton.gameObject.activeInHierarchy; }
      set { _nextButton.gameObject.SetActive(value); }
    }

    public bool CanMoveToPreviousEnvironment
    {
      get { return _previousButton.gameObject.activeInHierarchy; }
      set { _previousButton.gameObject.SetActive(value); }
    }

    public override void Init()
    {
      Debug.Log("EnvironmentView.Init()");

      base.Init();

      // MapHotspots must follow base.Init because it reads HotspotsContainer, which is a child
      // reference.
      MapHotspots();
    }

    public void SetNextButtonOnClick(UnityAction onClick)
    {
      // Clearing first makes each call replace the previous handler; passing null leaves the
      // button with no listeners.
      _nextButton.onClick.RemoveAllListeners();

      if (onClick == null) { return; }

      _nextButton.onClick.AddListener(onClick);
    }

    public void SetPreviousButtonOnClick(UnityAction onClick)
    {
      _previousButton.onClick.RemoveAllListeners();

      if (onClick == null) { return; }

      _previousButton.onClick.AddListener(onClick);
    }

    private void MapHotspots()
    {
      int hotspotCount = HotspotsContainer.transform.childCount;

      for (int i = 0; i < hotspotCount; i++)
      {
        var hotspot = HotspotsContainer.transform.GetChild(i).gameObject;
        string hotspotName = hotspot.name;

        if (!_hotspotLookup.ContainsKey(hotspotName))
        {
          _hotspotLookup.Add(hotspotName, new List<GameObject>());
        }

        _hotspotLookup[hotspotName].Add(hotspot);

        var rect = hotspot.GetComponent<RectTransform>();
        var button = hotspot.GetComponent<Button>();
        // Each hotspot gets its own command object holding its name and rect, so the shared
        // handler can tell which hotspot fired.
        var clickCommand = new HotspotClickedViewCommand(hotspotName, rect, HotspotClickedViewCommandHandler);

        // Removing existing listeners keeps a repeated mapping from stacking duplicate click
        // handlers on one button.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(clickCommand.ButtonClickedListener);
      }
    }

    private void HotspotClickedViewCommandHandler(HotspotClickedViewCommand cmd)
    {
      _commandDispatcher.Dispatch(new ShowHotspotFactsPopupCommand(cmd.Rect, cmd.HotspotName));
    }

    /// <summary>
    /// These explicit ILearningPathView members forward to the inherited coroutine methods, so
    /// callers holding only the interface can run coroutines on this object.
    /// </summary>
    UnityEngine.Coroutine ILearningPathView.StartCoroutine(IEnumerator co)
    {
      return StartCoroutine(co);
    }

    void ILearningPathView.StopCoroutine(IEnumerator co)
    {
      StopCoroutine(co);
    }

    /// <summary>
    /// Binds one hotspot's name and rect to a callback; ButtonClickedListener hands out
    /// OnButtonClicked as a UnityAction, and a click passes this instance back to the callback if
    /// one was given.
    /// </summary>
    private class HotspotClickedViewCommand
    {
      private readonly Action<HotspotClickedViewCommand> _callback;

      public HotspotClickedViewCommand(string name, RectTransform rect, Action<HotspotClickedViewCommand> callback)
      {
        Rect = rect;
        HotspotName = name;
        _callback = callback;
      }

      public UnityAction ButtonClickedListener
      {
        get { return OnButtonClicked; }
      }

      public RectTransform Rect { get; private set; }
      public string HotspotName { get; private set; }

      private void OnButtonClicked()
      {
        if (_callback != null)
        {
          _callback(this);
        }
      }
    }
  }
}

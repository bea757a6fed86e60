using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.UI;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
/// <summary>
/// This is the base class for all Windows across the application.
/// </summary>
public class Window : MonoBehaviour
{
    /// <summary>
    /// Built by GenerateUniqueId from title, message and style, so two windows with the same three
    /// values share an id.
    /// </summary>
    public string uniqueId = string.Empty;

    /// <summary>
    /// Color takes components from 0 to 1, so 255 is clamped to white. Only the alpha of 0 matters,
    /// which makes the blocker invisible but still clickable.
    /// </summary>
    protected readonly Color INVIS = new Color(255, 255, 255, 0);

    protected Action<string> externalCallBack;

    public Action<Window> finishedLoadingCallback;


    protected string m_additionalContentJson;

    /// <summary>
    /// JSON-settings fies
    /// </summary>
    protected PopUpContent m_popUpContent;


    private Button m_blocker;

    private bool m_blockClose;

    /// <summary>
    /// A text tag that is not used by this class itself.
    /// </summary>
    public const string DEFAULT_AREA_OUTSIDE_PAYWALL = "native non-member::native login";

    /// <summary>
    /// Registers the open window.
    /// </summary>
    protected virtual void Awake ()
    {
      // Every window registers with the manager on Awake and unregisters in OnDestroy, so the
      // manager must exist before any window wakes.
      WindowsManager.instance.RegisterOpenWindow(this);
    }

    /// <summary>
    /// Called when [destroy].
    /// </summary>
    protected virtual void OnDestroy ()
    {
      WindowsManager.instance.OnWindowsClosed(this);
    }

    /// <summary>
    /// Generates the unique id.
    /// </summary>
    /// <returns>The unique identifier.</returns>
    /// <param name="title">Title.</param>
    /// <param name="message">Message.</param>
    /// <param name="windowStyle">Window style.</param>
    public static string GenerateUniqueId ( string title , string message , string windowStyle )
    {
      // For example "Hi"+"Msg"+"alert" gives "Hi@Msg@alert". Text that contains "@" can make two
      // different inputs produce the same id.
      return title + "@" + message + "@" + windowStyle;
    }

    /// <summary>
    /// Replaces the image in child.
    /// </summary>
    /// <param name="tex">Tex.</param>
    /// <param name="childName">Child name.</param>
    /// <param name="windowsStyle">Windows style.</param>
    private void ReplaceImageInChild ( Texture2D tex , string childName , string windowsStyle )
    {
                if (tex != null)
        {
                    // This is a direct-child lookup, or a path, unlike ReplaceTextInChild, which
                    // searches the whole hierarchy.
                    Transform child = this.transform.Find(childName);

                    if (child == null)
            {
                        Debug.LogError("Child with name " + childName + " not found in style windowsStyle = " + windowsStyle);
                    }
            else
            {
                        Image image = child.GetComponent<Image>();

                        if (image == null)
                {
                            Debug.LogError("no text component found in child with name" + childName + " not found in style windowsStyle = " + windowsStyle);
                        }
                else
                {
                    // This makes a sprite covering the whole texture with a centered pivot, and
                    // sets it as overrideSprite so the prefab's own sprite is kept.
                    image.overrideSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                        }
                    }
                }
    }

    /// <summary>
    /// Replaces the text in child.
    /// </summary>
    /// <param name="title">Title.</param>
    /// <param name="childName">Child name.</param>
    /// <param name="windowsStyle">Windows style.</param>
    private void ReplaceTextInChild ( string title , string childName , string windowsStyle )
    {
      if ( title != null )
      {
        Transform child = null;
        List<Transform> allChilds = new List<Transform>();
        // The search includes inactive children and the window's own transform. The first match in
        // hierarchy order wins, so duplicate names resolve to the first one found.
        allChilds.AddRange(this.GetComponentsInChildren<Transform>(true));
        for(int i = 0; i < allChilds.Count; i++)
        {
          if(allChilds[i].name == childName)
          {
            child = allChilds[i];
            break;
          }
        }
        allChilds.Clear();
        allChilds = null;

        if ( child == null )
        {
          Debug.LogError("Child with name " + childName + " not found in style windowsStyle = " + windowsStyle);
        }
        else
        {
          // Legacy Text is tried first. TextMeshPro is used only when there is no Text component.
          Text textComp = child.GetComponent<Text>();
                if (textComp == null)
          {
            //Try TextMeshPro
            TextMeshProUGUI textCompUGUI = child.GetComponent<TextMeshProUGUI>();
            if (textCompUGUI == null)
            {
              Debug.LogError("no Text or TextMeshPro component found in child with name " + childName + " not found in style windowsStyle = " + windowsStyle, this.gameObject);
            }
            else
            {
              textCompUGUI.text = title;
            }
          }
          else
          {
            textComp.text = title;
          }
        }
      }
    }

    /// <summary>
    /// Inits the window.
    /// </summary>
    /// <param name="title">Title.</param>
    /// <param name="message">Message.</param>
    /// <param name="windowsStyle">Windows style.</param>
    /// <param name="externalCallBack">External call back.</param>
    /// <param name="lables">Lables.</param>
    /// <param name="images">Images.</param>
    /// <param name="blockClose">If set to <c>true</c> block close.</param>
    protected virtual void InitWindow ( string title , string message , string windowsStyle , Action<string> externalCallBack , List<string> lables , List<Texture2D> images , bool blockClose = false )
    {
      // Everything is stored before the buttons are wired, because their handlers read
      // externalCallBack and CloseWindow checks m_blockClose.
      this.externalCallBack = externalCallBack;
      m_blockClose = blockClose;

      if ( title != null )
      {
        ReplaceTextInChild (title , "title" , windowsStyle);
      }

      if ( message != null )
      {
        ReplaceTextInChild (message , "message" , windowsStyle);
      }

      if ( lables != null )
      {
        InitLabels (lables , windowsStyle);
      }

      if ( images != null )
      {
        InitImages (images , windowsStyle);
      }

      // Buttons are wired before the blocker is created, so the blocker's own Button does not get
      // an OnClick listener and only triggers OnBlockerPressed.
      InitButtons (); // NOTE - init buttons also creates blocker
      InitToggles ();
      InitTextFields ();
    }

    /// <summary>
    /// Inits the toggles.
    /// </summary>
    private void InitToggles ()
    {
      // Only active children are found here, so toggles, inputs and buttons that are inactive at
      // init time are never wired.
      Toggle [] toggles = this.GetComponentsInChildren<Toggle>();
      foreach ( Toggle toggle in toggles )
      {
        // The name is copied into a local so each lambda captures its own object's name.
        string tempWindowName = toggle.gameObject.name;
        toggle.onValueChanged.AddListener((changedValue) => ToggleChanged (tempWindowName , changedValue));
      }
    }

    /// <summary>
    /// Inits the text fields.
    /// </summary>
    private void InitTextFields ()
    {
      TMP_InputField [] inputTexts = this.GetComponentsInChildren<TMP_InputField>();
      foreach ( TMP_InputField tempInputText in inputTexts )
      {
        string tempWindowName = tempInputText.gameObject.name;
        tempInputText.onValueChanged.AddListener((changedValue) => InputTextChanged (tempWindowName , changedValue));
      }
    }

    /// <summary>
    /// Inits the buttons.
    /// </summary>
    private void InitButtons ()
    {
      Button [] buttons = this.GetComponentsInChildren<Button>();
      foreach ( Button button in buttons )
      {
        string tempWindowName = button.gameObject.name;
        button.onClick.AddListener((() => this.OnClick(tempWindowName)));
      }

      // A failure while creating the blocker is logged, but the window still initializes without
      // it.
      try
      {
        CreateBlockerForPopUp();

      }
      catch ( Exception e )
      {
        Debug.Log(e.StackTrace);
      }
    }

    public virtual void HandleArguments ( List<object> arguments )
    //THIS CAN BE OVERRIDEN BY CHILDREN CLASSES TO ADD SELF CUSTOM FUNCTIONALITY
    {
    }

    protected virtual void CreateBlockerForPopUp ()
    {
      RectTransform thisRectTrans = this.GetComponent<RectTransform>();
      // GetComponentInChildren also checks this object first, so this branch is reached only when
      // the window has no RectTransform of its own.
      RectTransform kidRectTran = this.GetComponentInChildren<RectTransform>();
      Transform panelContent = null;
      string panelName = "Content";

      if( thisRectTrans != null )
      {
        panelContent =thisRectTrans.Find(panelName);
      }
      else if ( kidRectTran != null )
      {
        panelContent = kidRectTran.Find(panelName);
      }

      if ( panelContent == null)
      {
        // When Content is not a direct child, the whole hierarchy is searched for it.
        panelContent = Extensions.FindChildrenWithName(thisRectTrans ,panelName, true ).FirstOrDefault();
      }


      GameObject blockerObj = new GameObject("Blocker");
      blockerObj.transform.SetParent(panelContent);
      RectTransform rectTrans = blockerObj.AddComponent<RectTransform>();
      m_blocker = blockerObj.AddComponent<Button>();
      // The blocker calls OnBlockerPressed directly, so clicking the backdrop closes the window
      // unless close is blocked.
      m_blocker.onClick.AddListener(() => OnBlockerPressed());
      m_blocker.transition = Selectable.Transition.None;
      m_blocker.targetGraphic = blockerObj.AddComponent<UnityEngine.UI.Image>();
      m_blocker.targetGraphic.color = INVIS;


      if ( panelContent != null )
      {
        // Putting the blocker at UIPanel's sibling index places it just before UIPanel, so it
        // draws behind the panel and catches clicks outside it.
        Transform popUpPanel = panelContent.Find("UIPanel");
        if(popUpPanel)
        {
          int panelIndex = popUpPanel.transform.GetSiblingIndex();
          blockerObj.transform.SetSiblingIndex(panelIndex);
        }

      }

      // With anchors from 0 to 1 and a zero sizeDelta, the blocker stretches to fill its parent.
      rectTrans.localPosition = Vector2.zero;
      rectTrans.localScale = Vector2.one;
      rectTrans.anchorMin = Vector2.zero;
      rectTrans.anchorMax = Vector2.one;
      rectTrans.pivot = new Vector2(0.5f , 0.5f);
      rectTrans.sizeDelta = Vector2.zero;
    }

    /// <summary>
    /// Extracts the additional assets.
    /// </summary>
    protected virtual void ExtractAdditionalAssets()
    {
      // With no additional content, the finished-loading callback runs before ShowWindow. With
      // content, it runs only after the asset has loaded.
      if(string.IsNullOrEmpty(m_additionalContentJson))
      {
        Debug.Log("Additional content name is empty");

        if ( finishedLoadingCallback != null )
        {
          finishedLoadingCallback ( this );
        }
        ShowWindow();
      }
      else
      {
        BundleStorage.instance.GetUnityObject<TextAsset>(m_additionalContentJson,OnAssetsTextLoaded, AssetSourceType.RESOURCES_ALWAYS_IN_BUILD);
      }
    }

    /// <summary>
    /// Called when [assets text loaded].
    /// </summary>
    /// <param name="isSuccess">caller isSuccess.</param>
    /// <param name="assetLoaded">Asset loaded.</param>
    /// <param name="request">Request.</param>
    protected virtual void OnAssetsTextLoaded ( bool isSuccess, TextAsset assetLoaded, AssetBundleRequest request )
    {
     if(isSuccess)
      {
        // The window is shown only when the JSON parses from non-empty text. When loading fails or
        // the text is empty, it stays hidden, but the callback still fires.
        if ( assetLoaded != null && ! string.IsNullOrEmpty(assetLoaded.text) )
        {

          m_popUpContent = JsonConvert.DeserializeObject<PopUpContent>(assetLoaded.text);
          ShowWindow();
        }
        else
       {
          Debug.LogError("No additional content json found!");
       }
      }
     else
     {
        // If loading fails and request is null, this line throws and the callback below is
        // skipped.
        Debug.LogError("Error to load Additional text asset: " + request.assetName);
     }
      if ( finishedLoadingCallback != null )
     {
        finishedLoadingCallback ( this );
      }

    }


    /// <summary>
    /// Called when [click].
    /// </summary>
    /// <param name="name">Name.</param>
    public void OnClick(string name)
    {
        // The external callback runs before OnWindowButtonPressed, whose default closes the
        // window.
        if (externalCallBack != null)
       {
         externalCallBack (name);
      }
        OnWindowButtonPressed(name);
    }

    /// <summary>
    /// Toggles the changed.
    /// </summary>
    /// <param name="toggleName">Toggle name.</param>
    /// <param name="changedValue">If set to <c>true</c> changed value.</param>
    private void ToggleChanged(string toggleName, bool changedValue)
    {
        if (externalCallBack != null)
      {
            // Toggle and input changes report the window's own name, not the name of the control.
            externalCallBack(gameObject.name);
      }
        OnWindowToggleChanged(toggleName, changedValue);
    }

    /// <summary>
    /// Inputs the text changed.
    /// </summary>
    /// <param name="inputTextname">Input textname.</param>
    /// <param name="changedValue">Changed value.</param>
    private void InputTextChanged(string inputTextname, string changedValue)
    {
        if (externalCallBack != null)
        {
            externalCallBack(gameObject.name);
        }
        OnWindowInputTextChanged(inputTextname, changedValue);
    }

    /// <summary>
    /// Inits the images.
    /// </summary>
    /// <param name="images">Images.</param>
    /// <param name="windowsStyle">Windows style.</param>
    private void InitImages ( List<Texture2D> images , string windowsStyle )
    {
            // Texture i goes to the child named "image_" + i. Null entries are skipped, but the
            // indices are kept.
            for (int i = 0; i < images.Count; i++)
      {
                var tex = images[i];
                if (tex != null)
            {
                    ReplaceImageInChild(tex, "image_" + i, windowsStyle);
                }
            }
        }

    /// <summary>
    /// Inits the labels.
    /// </summary>
    /// <param name="lables">Lables.</param>
    /// <param name="windowsStyle">Windows style.</param>
    private void InitLabels ( List<string> lables , string windowsStyle )
    {
            // Label i goes to the child named "label_" + i. Empty entries are skipped, which
            // leaves the prefab's text in place.
            for (int i = 0; i < lables.Count; i++)
      {
                var lableText = lables[i];
                if (!string.IsNullOrEmpty(lableText))
                {
                    ReplaceTextInChild(lableText, "label_" + i, windowsStyle);
                }
            }
      }

    /// <summary>
    /// Closes the window imediately.
    /// </summary>
    public virtual void CloseWindowImediately ()
    {
            // This ignores m_blockClose. Destroy triggers OnDestroy, which unregisters the window.
            try
            {
                Destroy(gameObject);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

    /// <summary>
    /// Closes the window.
    /// </summary>
    public virtual void CloseWindow ()
    {
      // When blockClose was set in InitWindow, buttons, the backdrop and the back button cannot
      // close the window.
      if ( m_blockClose )
      {
        return;
      }
        CloseWindowImediately();
    }

    /// <summary>
    /// Shows the window.
    /// </summary>
    public virtual void ShowWindow ()
    {
      if ( !gameObject.activeSelf )
      {
        gameObject.SetActive(true);
      }
      Animator anim = this.GetComponentInChildren<Animator>();
      if ( anim != null )
      {
        // Only the first Animator found gets the "OpenPopUp" trigger.
        anim.SetTrigger("OpenPopUp");
      }
    }

    /// <summary>
    /// Inits the and show widow.
    /// </summary>
    /// <param name="title">Title.</param>
    /// <param name="message">Message.</param>
    /// <param name="windowsStyle">Windows style.</param>
    /// <param name="externalCallBack">External call back.</param>
    /// <param name="lables">Lables.</param>
    /// <param name="images">Images.</param>
    /// <param name="blockClose">If set to <c>true</c> block close.</param>
    public virtual void InitAndShowWidow ( string title , string message , string windowsStyle , Action<string> externalCallBack , List<string> lables , List<Texture2D> images , bool blockClose = false )
    {
      // Init must run first so that ExtractAdditionalAssets has wired handlers before the window
      // is shown.
      InitWindow (title , message , windowsStyle , externalCallBack , lables , images , blockClose);
      ExtractAdditionalAssets();
    }

    /// <summary>
    /// Some specific toggle has changes
    /// </summary>
    /// <param name="toggleName"></param>
    /// <param name="toggleValue"></param>
    public virtual void OnWindowToggleChanged(string toggleName, bool toggleValue)
    {
        Debug.Log("Override this function if you want do derived class from windows or assing external callback");
    }

    /// <summary>
    /// Called when a window input text has a change in content
    /// </summary>
    public virtual void OnWindowInputTextChanged(string inputTextname, string inputTextChanged)
    {
        Debug.Log("Override this function if you want do derived class from windows or assing external callback");
    }

    /// <summary>
    /// Called when a window's button pressed
    /// </summary>
    public virtual void OnWindowButtonPressed(string buttonName)
    {
        // By default any button closes the window, subject to m_blockClose.
        CloseWindow();
        Debug.Log("Override this function if you want do derived class from windows or assing external callback");
    }

    /// <summary>
    /// Called when hardware back button pressed
    /// </summary>
  public virtual void HandleNativeBackButtonPressed()
  {
    CloseWindow();
  }


   public virtual void OnBlockerPressed()
    {
      CloseWindow();
        Debug.Log("Override this function if you want do derived class from windows or assing external callback");
    }
}

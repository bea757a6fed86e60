/*
 * Runs a coin-counting question. BuildConfig defines four coin types worth 1, 5, 10 and 25,
 * allowing at most 9, 9, 9 and 7 of each, and reads the target text from the first question. Init
 * finds child objects, registers listeners and creates one button per coin type. Pressing a coin
 * button adds a coin to that type's row, creating the row on the first coin. A command whose
 * button transform is a row's transform removes a coin from that row. _currentScore tracks the
 * total and is reported as the single answer.
 */
using System.Collections.Generic;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.KrakenIoc.Core.V1;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Assessments.V1.Commands;
using CYDAVIK.Assessments.V1.Utils;
using CYDAVIK.AE.V1.UI;

namespace CYDAVIK.AE.V1
{
  public class MoneyQuestionConfig
  {
    public MoneyAnswerConfig[] Answers;
    public string targetScore;
  }

  public class MoneyAnswerConfig
  {
    public int Value;
    public int MaxCount;
    public Sprite Sprite;
  }

  public class CoinBinding
  {
    public MoneyAnswerConfig Config;
    public Button Button;
    public Transform RowTransform;
  }


  public class MoneyTemplate : CustomQuestionLogic
  {
    [SerializeField]
    private Sprite _pennySprite;
    [SerializeField]
    private Sprite _nickelSprite;
    [SerializeField]
    private Sprite _dimeSprite;
    [SerializeField]
    private Sprite _quarterSprite;

    private GameObject _coinButtonPrefab;
    private GameObject _coinRowPrefab;
    private GameObject _coinItemPrefab;

    private Transform _rowsContainer;
    private Transform _buttonContainer;

    /// <summary>
    /// The prefab templates are child objects found under this transform by these paths.
    /// </summary>
    const string PATH_COIN_ROW_PREFAB = "prefabs/rowOfCoins";
    const string PATH_COIN_ITEM_PREFAB = "prefabs/singleCoin";
    const string PATH_COIN_BUTTON_PREFAB = "prefabs/coinButtonPrefab";
    const string PATH_BUTTON_CONTAINER = "mainColumns/mainContainer/centered/buttonsRow";
    const string PATH_ROWS_CONTAINER = "mainColumns/mainContainer/centered/rowsContainer";
    const string PATH_COIN_BUTTON = "coinButton";
    const string PATH_COIN_IMAGE = "coinImage";

    private Text _targetScoreText;
    private const string PATH_TARGET_SCORE = "mainColumns/leftCol/scoreBox/scoreBox2/score/text";

    /// <summary>
    /// Usable width of the rows container, its rect width minus left and right padding, used to
    /// space coins in a row.
    /// </summary>
    private float _coinRowWidth;

    [SerializeField]
    private Color _colorEnabled;
    [SerializeField]
    private Color _colorDisabled;

    [Inject]
    ICommandDispatcher _commandDispatcher;

    [Inject]
    IQuestionPanelViewController _questionPanelViewController;

    private int _currentScore;
    /// <summary>
    /// Padding added to each side of a coin button around the sprite's size.
    /// </summary>
    private float COIN_BUTTON_OFFSET = 4;

    List<CoinBinding> _coinBindings = new List<CoinBinding>();

    void Start()
    {
      Init(BuildConfig());
    }

    MoneyQuestionConfig BuildConfig()
    {
      var configObject = new MoneyQuestionConfig();

      MoneyAnswerConfig configPenny = new MoneyAnswerConfig();
      configPenny.Value = 1;
      configPenny.MaxCount = 9;
      configPenny.Sprite = _pennySprite;

      MoneyAnswerConfig configNickel = new MoneyAnswerConfig();
      configNickel.Value = 5;
      configNickel.MaxCount = 9;
      configNickel.Sprite = _nickelSprite;

      MoneyAnswerConfig configDime = new MoneyAnswerConfig();
      configDime.Value = 10;
      configDime.MaxCount = 9;
      configDime.Sprite = _dimeSprite;

      MoneyAnswerConfig configQuarter = new MoneyAnswerConfig();
      configQuarter.Value = 25;
      configQuarter.MaxCount = 7;
      configQuarter.Sprite = _quarterSprite;

      configObject.Answers = new MoneyAnswerConfig[]
      {
          configPenny,
          configNickel,
          configDime,
          configQuarter,
      };

      // Reads the first question, so the payload must contain at least one.
      configObject.targetScore = _assessmentPayloadData.Questions[0].Text.ParseMarkup();

      return configObject;
    }

    /// <summary>
    /// ConnectComponents runs first because it performs injection, which supplies
    /// _commandDispatcher, and it finds _targetScoreText, which is used next.
    /// </summary>
    public void Init(MoneyQuestionConfig config)
    {
      ConnectComponents();
      _commandDispatcher.AddListener<AssessmentButtonPressedCommand>(HandleOC);
      _commandDispatcher.AddListener<AssessmentNoResponseToggledCommand>(HandleOC);

      _targetScoreText.text = config.targetScore;

      for (int i = 0; i < config.Answers.Length; i++)
      {
        CoinBinding binding = new CoinBinding();
        binding.Config = config.Answers[i];
        _coinBindings.Add(binding);
        SetupCreateButton(binding);
      }
    }

    void ConnectComponents()
    {
      _coinButtonPrefab = transform.Find(PATH_COIN_BUTTON_PREFAB).gameObject;
      _coinRowPrefab = transform.Find(PATH_COIN_ROW_PREFAB).gameObject;
      _coinItemPrefab = transform.Find(PATH_COIN_ITEM_PREFAB).gameObject;
      _rowsContainer = transform.Find(PATH_ROWS_CONTAINER);
      SetCoinRowWidth();
      _buttonContainer = transform.Find(PATH_BUTTON_CONTAINER);

      Context.GetContext<AEContext>().Container.Injector.Inject(this);
      _targetScoreText = transform.Find(PATH_TARGET_SCORE).GetComponent<Text>();
    }

    void SetCoinRowWidth()
    {
      // Recomputed while the value is 0 or less. AddCoin calls this again on a row's first coin,
      // in case layout had not yet sized the container.
      if (_coinRowWidth <= 0)
      {
        RectTransform rectTransform = _rowsContainer.GetComponent<RectTransform>();
        LayoutGroup projectGridLayout = _rowsContainer.GetComponent<LayoutGroup>();

        var width = rectTransform.rect.width;
        width -= projectGridLayout.padding.left + projectGridLayout.padding.right;

        _coinRowWidth = width;
      }
    }

    void SetupCreateButton(CoinBinding binding)
    {
      GameObject buttonWrapper = GameObject.Instantiate(_coinButtonPrefab, _buttonContainer);
      Transform button = buttonWrapper.transform.Find(PATH_COIN_BUTTON);
      Image image = button.Find(PATH_COIN_IMAGE).GetComponent<Image>();
      image.sprite = binding.Config.Sprite;

      RectTransform rect = button.GetComponent<RectTransform>();
      // Converts sprite pixels into units. A 100×100 sprite at 100 pixels per unit gives 1×1, and
      // with the offset of 4 on each side the button becomes 9×9.
      float scale = 1 / image.sprite.pixelsPerUnit;
      Vector2 size = new Vector2(image.sprite.rect.width * scale + COIN_BUTTON_OFFSET * 2, image.sprite.rect.height * scale + COIN_BUTTON_OFFSET * 2);
      rect.sizeDelta = size;

      LayoutElement layout = buttonWrapper.GetComponent<LayoutElement>();
      layout.minWidth = size.x;
      layout.minHeight = size.y;

      Button actualButton = button.GetComponent<Button>();
      binding.Button = actualButton;

      // Makes clicks dispatch AssessmentButtonPressedCommand, which comes back to HandleOC.
      actualButton.gameObject.AddComponent<CommandDispatchButton>();
    }

    /// <summary>
    /// The add lookup is checked first, so a button that is bound as a coin button always adds a
    /// coin.
    /// </summary>
    public void HandleOC(AssessmentButtonPressedCommand command)
    {
      if (command.Button != null)
      {
        var addButtonBinding = GetBinding(command.Button);
        var removeButtonBinding = GetBinding(command.Button.transform);

        if (addButtonBinding != null) AddCoin(addButtonBinding);
        else if (removeButtonBinding != null) RemoveCoin(removeButtonBinding);
      }
    }

    public void HandleOC(AssessmentNoResponseToggledCommand command)
    {
      if (command.IsOn)
      {
        RemoveAll();
      }
    }

    /// <summary>
    /// The score is written as a decimal string, so two quarters and a dime give "60". A wrong
    /// count only logs a warning.
    /// </summary>
    public override List<AnswerResponseModel> FillAnswerResponses(List<AnswerResponseModel> answersToFill)
    {
      if(answersToFill.Count != 1)
      {
        Debug.LogWarning("Incorrect number of Answers passed to Money Template");
      }

      answersToFill[0].value = _currentScore.ToString();

      return answersToFill;
    }

    /// <summary>
    /// Adds a coin only while the row is below MaxCount. The coin that reaches the limit disables
    /// the button; for pennies, the 9th coin gives a childCount of 9, which is more than 8.
    /// CheckResult runs even when no coin was added.
    /// </summary>
    void AddCoin(CoinBinding binding)
    {
      if (binding.RowTransform == null)
      {
        GameObject newRow = GameObject.Instantiate(_coinRowPrefab, _rowsContainer);
        binding.RowTransform = newRow.transform;
      }

      Transform row = binding.RowTransform;
      if (row.childCount < binding.Config.MaxCount)
      {
        GameObject coin = GameObject.Instantiate(_coinItemPrefab, row);
        coin.GetComponent<Image>().sprite = binding.Config.Sprite;
        LayoutElement layout = coin.GetComponent<LayoutElement>();
        float scale = 1 / binding.Config.Sprite.pixelsPerUnit;
        layout.minWidth = binding.Config.Sprite.rect.width * scale;
        layout.minHeight = binding.Config.Sprite.rect.height * scale;
        _currentScore += binding.Config.Value;
        if (row.childCount > binding.Config.MaxCount - 1)
        {
          DisableCoinButton(binding.Button);
        }
        if (row.childCount == 1)
        {
          SetCoinRowWidth();
          HorizontalLayoutGroup group = row.GetComponent<HorizontalLayoutGroup>();
          // Spaces the coins so that MaxCount of them fill the row. For example, width 400, coins
          // 40 wide and MaxCount 9 give (400 − 360) / 8 = 5. This is set once per row, on its
          // first coin.
          float spacing = (_coinRowWidth - layout.minWidth * binding.Config.MaxCount)/(binding.Config.MaxCount-1);
          group.spacing = spacing;
        }
      }

      CheckResult();
    }

    /// <summary>
    /// Expects a binding whose row exists. A full row re-enables its button before the coin is
    /// removed.
    /// </summary>
    void RemoveCoin(CoinBinding binding)
    {
      Transform row = binding.RowTransform;

      if (row.childCount <= 0)
      {
        return;
      }

      if (row.childCount >= binding.Config.MaxCount)
      {
        EnableCoinButton(binding.Button);
      }
      GameObject coin = row.GetChild(0).gameObject;
      // Detaching first makes childCount drop right away, because Destroy takes effect later. The
      // empty-row check below and RemoveAll's loop both depend on this.
      coin.transform.SetParent(null);
      GameObject.Destroy(coin);

      // An empty row is destroyed and unlinked, so the next AddCoin creates a fresh one.
      if (row.childCount <= 0)
      {
        binding.RowTransform = null;
        row.SetParent(null);
        GameObject.Destroy(row.gameObject);
      }

      _currentScore -= binding.Config.Value;

      CheckResult();
    }


    void DisableCoinButton(Button button)
    {
      button.enabled = false;
      Image image = button.transform.Find(PATH_COIN_IMAGE).GetComponent<Image>();
      image.color = _colorDisabled;
    }

    void EnableCoinButton(Button button)
    {
      button.enabled = true;
      Image image = button.transform.Find(PATH_COIN_IMAGE).GetComponent<Image>();
      image.color = _colorEnabled;
    }

    /// <summary>
    /// Each row's child count is captured before the loop because every RemoveCoin lowers it and
    /// may null the row. For example, a row of 3 coins loops three times.
    /// </summary>
    void RemoveAll()
    {
      for (int i = 0; i < _coinBindings.Count; i++)
      {
        CoinBinding binding = _coinBindings[i];

        if (binding.RowTransform != null)
        {
          int current = binding.RowTransform.childCount;
          for (int k = 0; k < current; k++)
          {
            RemoveCoin(binding);
          }
        }
      }
    }

    /// <summary>
    /// A positive score enables submit and clears the no-response toggle; a score of 0 disables
    /// submit.
    /// </summary>
    void CheckResult()
    {
      if (_currentScore > 0)
      {
        _questionPanelViewController.EnableSubmitButton();
        _questionPanelViewController.SetNoResponseToggleOn(false);
      }
      else
      {
        _questionPanelViewController.DisableSubmitButton();
      }
    }

    /// <summary>
    /// Three linear searches, by coin config, coin button or row transform, each returning the
    /// first match or null.
    /// </summary>
    CoinBinding GetBinding(MoneyAnswerConfig config)
    {
      for (int i = 0; i < _coinBindings.Count; i++)
      {
        if (config == _coinBindings[i].Config)
        {
          return _coinBindings[i];
        }
      }

      return null;
    }

    CoinBinding GetBinding(Button button)
    {
      for (int i = 0; i < _coinBindings.Count; i++)
      {
        if (button == _coinBindings[i].Button)
        {
          return _coinBindings[i];
        }
      }

      return null;
    }

    CoinBinding GetBinding(Transform transform)
    {
      for (int i = 0; i < _coinBindings.Count; i++)
      {
        if (transform == _coinBindings[i].RowTransform)
        {
          return _coinBindings[i];
        }
      }

      return null;
    }
  }
}

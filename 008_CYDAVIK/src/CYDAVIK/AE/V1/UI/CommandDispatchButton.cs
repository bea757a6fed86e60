/*
 * Turns clicks on this GameObject's Button into AssessmentButtonPressedCommand dispatches that
 * carry the button. Start hooks the click and resolves the dispatcher from the AE context, and
 * OnDestroy unhooks the click.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.Assessments.V1.Commands;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.AE.V1.UI
{
  public class CommandDispatchButton : MonoBehaviour
  {
    ICommandDispatcher _commandDispatcher;
    Button _button;

    void Start()
    {
      _button = GetComponent<Button>();

      if (_button == null)
      {
        Debug.LogWarning("Missing button component");
      }
      else
      {
        _button.onClick.AddListener(OnButtonClick);
      }

      // The dispatcher is resolved after the listener is added, but clicks are handled only after
      // Start has finished.
      _commandDispatcher = Context.GetContext<AEContext>().Container.Resolve<ICommandDispatcher>();
    }

    void OnButtonClick()
    {
      _commandDispatcher.Dispatch(new AssessmentButtonPressedCommand(_button));
    }

    void OnDestroy()
    {
      _button.onClick.RemoveListener(OnButtonClick);
      _button = null;
    }
  }
}

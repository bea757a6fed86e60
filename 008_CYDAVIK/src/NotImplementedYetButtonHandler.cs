/*
 * A tap shows a message built from this object's name, and the name is also the translation key.
 * For example, "Settings" gives "'Settings' - This Feature is Not Implemented Yet".
 */
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;

[ButtonHandlerClass("NotImplementedYet")]
public class NotImplementedYetButtonHandler : ButtonHandler
{
    /// <summary>
    /// Empty override, so Initialize does nothing here.
    /// </summary>
    public override void Initialize()
    {
    }

    public override void OnButtonClicked(GameObject sender)
    {
        string msg = "'" + gameObject.name + "' - This Feature is Not Implemented Yet";
        string translationKey = gameObject.name;

        if (Transmitter.instance == null)
        {
            Debug.LogError("Transmitter.instance == null");
        }

        Transmitter.instance.Send<ShowMessageSC>(new ShowMessageSC(msg, translationKey));
    }
}

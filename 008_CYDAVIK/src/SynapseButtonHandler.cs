/*
 * A tap parses the json property into an object and sends it through the Transmitter when it is a
 * SynapseCommand. A null json does nothing.
 */
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Frameworks.Serialization;

[ButtonHandlerClass("Synapse")]
public class SynapseButtonHandler : ButtonHandler
{
    public string json { get; set; }

    public override void OnButtonClicked(GameObject sender)
    {
        if (json != null)
        {
            var synapseCommand = Loader.instance.LoadObjectFromString(json);
            // A result that is not a command is logged here and again below, and nothing is sent.
            if(synapseCommand is SynapseCommand == false)
            {
                Debug.LogError("json = " + json + " is not synapse command!!!");
            }

            SynapseCommand command = synapseCommand as SynapseCommand;
            if (command != null)
            {
                Transmitter.instance.Send<SynapseCommand>(command);
            }
            else
            {
                Debug.LogError("Transmitter command is not loaded");
            }
        }
    }
}

/*
 * Carries a UserDataModel to command listeners; the constructor stores the given payload
 * reference.
 */
using UnityEngine;
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Utils;

public class UnityWebviewValidatedSC : SynapseCommand
{
    public UserDataModel userDataPayloadAfterWebview;

    public UnityWebviewValidatedSC(UserDataModel payloadToSend)
    {
        userDataPayloadAfterWebview = payloadToSend;
    }
}

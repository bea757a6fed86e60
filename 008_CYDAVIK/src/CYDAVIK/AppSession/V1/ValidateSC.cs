/*
 * Message with no data asking the session manager to revalidate the current token.
 */
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Models.UserDataPayload;
namespace CYDAVIK.AppSession.V1
{
    public class ValidateSC : SynapseCommand
    {
        public ValidateSC()
        {

        }
    }
}

/*
 * Microphone permission states with explicit values 0 through 4.
 */
namespace CYDAVIK.UI.V1
{
    public enum MicrophoneStatus
    {
        UNDEFINED = 0,
        DENY = 1,
        ALLOW = 2,
        DENY_WITH_NEVER_ASK = 3,
        AUTO_DENY = 4
    }
}

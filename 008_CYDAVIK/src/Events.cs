/*
 * Two Synapse commands sent by UserTimeLimitController. One carries the time left together with
 * whether that update fired the warning; the other carries the time left when the warning
 * threshold is reached.
 */
using CYDAVIK.Core.Synapse.V1;

public class UserTimeLimitTimeLeftSC : SynapseCommand
{
    public readonly int userTimeLimitTimeLeft;
    public readonly bool userTimeLimitWarningActive;

    public UserTimeLimitTimeLeftSC(int timeLeft, bool warningActive)
    {
        this.userTimeLimitTimeLeft = timeLeft;
        this.userTimeLimitWarningActive = warningActive;
    }

}

public class UserTimeLimitWarningReachedSC : SynapseCommand
{
    public readonly int timeLeft;
    public UserTimeLimitWarningReachedSC(int serverTimeLeft)
    {
        timeLeft = serverTimeLeft;
    }
}

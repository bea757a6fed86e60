using CYDAVIK.Core.Synapse.V1;

/// <summary>
/// Request user time left sc.
/// </summary>
public class RequestUserTimeLeftSC : SynapseCommand
{
	public RequestUserTimeLeftSC()
	{
	}
}

/// <summary>
/// Response user time left sc.
/// </summary>
public class ResponseUserTimeLeftSC : SynapseCommand
{
	/// <summary>
	/// Time left on the child's play-time limit, fixed once the response is built; the unit is set
	/// by the sender.
	/// </summary>
	public readonly int userTimeLimitTimeLeft = 0;

	public ResponseUserTimeLeftSC(int timeLeft)
	{
		userTimeLimitTimeLeft = timeLeft;
	}
}

/// <summary>
/// User time limit disabled sc.
/// </summary>
public class UserTimeLimitDisabledSC : SynapseCommand
{
	public UserTimeLimitDisabledSC()
	{
	}
}

/// <summary>
/// User time limit expired sc.
/// </summary>
public class UserTimeLimitExpiredSC : SynapseCommand
{
	public UserTimeLimitExpiredSC() 
	{
	}
}

/// <summary>
/// Invoked for user time limit refresh notification
/// </summary>
public class UserTimeLimitRefreshSC : SynapseCommand
{
	public UserTimeLimitRefreshSC()
	{

	}
}


/// <summary>
/// User time limit reset sc.
/// </summary>
public class UserTimeLimitResetSC : SynapseCommand
{
	public UserTimeLimitResetSC() 
	{
	}
}

/// <summary>
/// User time limit not active sc.
/// </summary>
public class UserTimeLimitNotActiveSC : SynapseCommand
{
	public UserTimeLimitNotActiveSC() 
	{
	}
}

/// <summary>
/// User time limit extended sc.
/// </summary>
public class UserTimeLimitExtendedSC : SynapseCommand
{
	public UserTimeLimitExtendedSC() 
	{
	}
}

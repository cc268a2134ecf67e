namespace GameAnalyticsSDK
{
	/// <summary>
	/// Progression states Start, Complete and Fail, with Undefined as default.
	/// </summary>
	public enum GAProgressionStatus
	{
		Undefined,
		Start,
		Complete,
		Fail
	}
}

namespace GameAnalyticsSDK
{
	/// <summary>
	/// Gender values, with Undefined as the first and default member.
	/// </summary>
	public enum GAGender
	{
		Undefined,
		male,
		female
	}
}

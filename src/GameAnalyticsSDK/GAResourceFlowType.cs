namespace GameAnalyticsSDK
{
	/// <summary>
	/// Resource flow direction, Source or Sink, with Undefined as default.
	/// </summary>
	public enum GAResourceFlowType
	{
		Undefined,
		Source,
		Sink
	}
}

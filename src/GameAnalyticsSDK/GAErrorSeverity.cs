/*
 * Error severity levels, declared from Undefined through Debug up to Critical.
 */
namespace GameAnalyticsSDK
{
    public enum GAErrorSeverity
	{
		Undefined,
		Debug,
		Info,
		Warning,
		Error,
		Critical
	}
}

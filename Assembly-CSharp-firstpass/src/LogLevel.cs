/*! \brief a simple enum for describing Logging levels
 * */
public enum LogLevel
{
	LogVerbose,
	LogDebug,
	LogWarning,
	LogError,
	LogNone
}

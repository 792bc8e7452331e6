/*! \brief the platforms a build can be made for.
 * */
public enum Platform
{
	iPhone,
	iPad,
	Android
}

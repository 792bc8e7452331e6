/*! \brief the platforms a build can be made for. The game's scripts spell them in capitals, so
 * each capital name is the same value as its library name.
 * */
public enum Platform
{
	iPhone,
	iPad,
	Android,
	IPHONE = iPhone,
	IPAD = iPad,
	ANDROID = Android
}

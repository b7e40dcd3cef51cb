/*
 * Holds the player identity taken from login parameters. ReadInfo maps "PlatformAccount" to
 * _UserId and "token" to _Token, and uses an empty string for any missing key. Neither login
 * handler in these files supplies "profile_image_url", and ReadInfo never sets _Platform.
 */
using Game.Extension;

using System.Collections;


/// <summary>
/// APP 玩家信息
/// </summary>
public class PlatformPlayerData : Base
{
    public string _UserId;
    public string _ProfileImageURL;
    public string _Token;
    public PLATFORM_PROVIDER _Platform;

    public virtual void ReadInfo(Hashtable parameters)
    {
        _UserId = HashParameters.Get<string>(parameters, "PlatformAccount", string.Empty);
        _ProfileImageURL = HashParameters.Get<string>(parameters, "profile_image_url", string.Empty);
        _Token = HashParameters.Get<string>(parameters, "token", string.Empty);
    }
}

/// <summary>
/// Groups string constants whose values are key names. Because they are const, each value is copied
/// into any code that uses it, so changing one means rebuilding those callers.
/// </summary>
public class ServerKey {
    public const string TOKEN = "token";
    public const string VERSION_CODE = "version_code";
    public const string ERROR_CODE = "error_code";
    public const string MESSAGE_ERROR = "mssg_error";
    public const string MESSAGE_ID = "message_id";
    public const string SERVER_IP = "server_ip";
    public const string SERVER_PORT = "server_port";
    public const string SERVER_ZONE = "server_zone";
    /// <summary>
    /// Values can be shorter than their constant names, as "p_info" here.
    /// </summary>
    public const string PLAYER_INFO = "p_info";
    public const string PLAYER_ID = "player_id";
    public const string PLAYER_NAME = "player_name";
    public const string PLAYER_LEVEL = "p_level";
    public const string MATCH_ID = "match_id";
    public const string USER_INFO = "user_info";
    public const string USER_NAME = "user_name";
    public const string ID_USER = "id_user";
    public const string MY_ID_USER = "my_id_user";
    /// <summary>
    /// Its value is "gold", not a spelling of the constant's name.
    /// </summary>
    public const string MONNEY = "gold";
    public const string UserLevel = "user_level";
}

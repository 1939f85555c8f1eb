/// <summary>
/// Gathers server command names as string constants, most grouped under dotted prefixes such as
/// MATCH and BATTLE.
/// </summary>
public class ServerCmd
{
    public const string GET_USER_INFO = "GET_USER_INFO";
    
    public const string MATH_FIND = "MATCH.FIND";
    public const string CANCEL_FIND_MATCH = "MATCH.CANCEL_FIND";
    public const string JOIN_MATCH = "MATCH.JOIN";
    /// <summary>
    /// Unlike its neighbours, this value is lowercase with no prefix, so matching needs this exact
    /// spelling.
    /// </summary>
    public const string INIT_FRIEND_IN_LIST = "init_friends_in_list";
    public const string BEGIN_POKER = "LOGIN_POKER_SUCCESS";
    public const string BATTLE_READY = "BATTLE.READY";
    public const string BATTLE_START = "BATTLE.START";
}

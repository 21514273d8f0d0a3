/// <summary>
/// Login progress states: not started, auth success or failure, user success, invalid client.
/// </summary>
public enum WXLOGINRESULT
{
    NOSTART = 0,
    AUTH_SUCCESS = 1,
    AUTH_FAIL = 2,
    USER_SUCCESS = 3,
    CLIENT_INVALID = 4,
}

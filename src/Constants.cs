/// <summary>
/// USER_NICKNAME reads User.UserName afresh on each access.
/// </summary>
public static class Constants
{
    public static string USER_NICKNAME
    {
        get { return User.UserName; }
    }
}

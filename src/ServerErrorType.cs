/// <summary>
/// Cast from the server's integer "errorCode", so the order is the protocol's.
/// </summary>
public enum ServerErrorType
{
    NotfoundAccount,
    ServerError,
    ForceUpdate,
    Maintenance,
}

// Stand-in for Stan's Assets' GooglePlayConnectionResult: the outcome of GooglePlayConnection.Connect.
public class GooglePlayConnectionResult
{
    internal GooglePlayConnectionResult(bool isSuccess, string code)
    {
        IsSuccess = isSuccess;
        this.code = code;
    }

    public bool IsSuccess { get; private set; }

    // What happened, e.g. "SUCCESS" or "SIGN_IN_FAILED".
    public string code { get; private set; }
}

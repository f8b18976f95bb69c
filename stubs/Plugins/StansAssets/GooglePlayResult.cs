// Stand-in for Stan's Assets' GooglePlayResult: the outcome of a Google Play Games request.
public class GooglePlayResult
{
    internal GooglePlayResult(string response)
    {
        this.response = response;
    }

    // What happened, e.g. "SUCCESS" or "NOT_SIGNED_IN".
    public string response { get; private set; }
}

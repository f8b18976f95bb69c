// Stand-in for the Facebook SDK's FBResult: the answer to a login or Graph API call (text, or an error).
using UnityEngine;

public class FBResult
{
    internal FBResult(string text, string error)
    {
        Text = text;
        Error = error;
    }

    // The response body (JSON), or empty on error.
    public string Text { get; private set; }

    // Null when the call succeeded.
    public string Error { get; private set; }

    // An image answer; Graph calls here never return one.
    public Texture2D Texture
    {
        get { return null; }
    }
}

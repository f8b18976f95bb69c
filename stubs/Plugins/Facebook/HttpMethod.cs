// Stand-in for the Facebook SDK's Facebook.HttpMethod: the HTTP method of a Graph API call.
namespace Facebook
{
    public enum HttpMethod
    {
        GET
    }
}

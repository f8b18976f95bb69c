// Stand-in for Prime31's FacebookMeResult: the Graph "me" answer, filled by Prime31.Json.decodeObject by field name.
namespace Prime31
{
    public class FacebookMeResult
    {
        public string id;
        public string name;
    }
}

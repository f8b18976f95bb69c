// Stand-in for Prime31's FacebookFriendsResult, FacebookFriend and their paging: the Graph "me/friends" answer, filled by Prime31.Json.decodeObject by field name.
using System.Collections.Generic;

namespace Prime31
{
    public class FacebookFriendsResult
    {
        public List<FacebookFriend> data;
        public FacebookResultsPaging paging;
    }

    public class FacebookFriend
    {
        public string id;
        public string name;
    }

    public class FacebookResultsPaging
    {
        // URL of the next page, or null on the last page.
        public string next;
    }
}

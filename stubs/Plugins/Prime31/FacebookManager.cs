// Stand-in for Prime31's FacebookManager: the native Facebook session events (no Prime31 login is ever started here, so they are not raised).
using System;

namespace Prime31
{
    public static class FacebookManager
    {
        public static event Action sessionOpenedEvent;

        public static event Action<P31Error> loginFailedEvent;
    }
}

// Stand-in for HOTween's TweenDelegate: holds the callback type a tween calls when it ends.
namespace Holoville.HOTween.Core
{
    public class TweenDelegate
    {
        public delegate void TweenCallback();
    }
}

// Stand-in for HOTween's UpdateType: whether a tween runs on game time or on unscaled time.
namespace Holoville.HOTween
{
    public enum UpdateType
    {
        Update,
        TimeScaleIndependentUpdate
    }
}

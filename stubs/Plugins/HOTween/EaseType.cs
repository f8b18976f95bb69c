// Stand-in for HOTween's EaseType: the ease curves the game asks for.
namespace Holoville.HOTween
{
    public enum EaseType
    {
        EaseInQuad,
        EaseOutQuad,
        EaseOutBack,
        EaseOutBounce
    }
}

// Stand-in for Pigeon Coop's Touch Input Manager LayerID: the control layers the game set up (generated from its TIM settings).
namespace PigeonCoopToolkit.TIM
{
    public enum LayerID
    {
        MainLayer
    }
}

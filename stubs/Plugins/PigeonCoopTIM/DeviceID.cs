// Stand-in for Pigeon Coop's Touch Input Manager DeviceID: the on-screen input devices the game set up (generated from its TIM settings).
namespace PigeonCoopToolkit.TIM
{
    public enum DeviceID
    {
        MainJoyStick
    }
}

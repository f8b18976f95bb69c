// Stand-in for NGUI's UIButtonColor: the base of UIButton (its hover and press colours are not drawn here).
public class UIButtonColor : UIWidgetContainer
{
}

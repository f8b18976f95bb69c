// Stand-in for NGUI's UICheckbox: the old name of UIToggle, working the same way.
public class UICheckbox : UIToggle
{
}

/// <summary>
/// Money a price or reward is paid in; the name is what the server reads as reward_type.
/// </summary>
public enum MONEY_TYPE {
	bills
}

/// <summary>
/// Sealed class with no members, holding no state and no behaviour.
/// </summary>
public sealed class GoogleAnalyticsHelper
{	
}

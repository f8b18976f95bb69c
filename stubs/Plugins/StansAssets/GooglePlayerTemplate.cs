// Stand-in for Stan's Assets' GooglePlayerTemplate: a Google Play Games player (id, name, icon).
public class GooglePlayerTemplate
{
    internal GooglePlayerTemplate(string playerId, string name, string iconImageUrl)
    {
        this.playerId = playerId;
        this.name = name;
        this.iconImageUrl = iconImageUrl;
    }

    public string playerId { get; private set; }

    public string name { get; private set; }

    public string iconImageUrl { get; private set; }
}

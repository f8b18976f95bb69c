/// <summary>
/// Game data that the server sends: after taking a sync the holder rebuilds its lookups in
/// buildData.
/// </summary>
public interface IMCSServerData {
	void buildData();
}

/// <summary>
/// Stores the current link menu page, Map by default.
/// </summary>
public class MenuSaveData {
	public enum Menu { Map, Inventory }
	public Menu linkCurrentMenu;
}

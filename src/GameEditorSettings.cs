/// <summary>
/// Start-up switches; the host sets them from its settings before the Init scene is built.
/// </summary>
public static class GameEditorSettings {
	// Off: no server, the castle comes from the local save and the game goes straight to Main.
	public static bool NETWORKING_ENABLED = true;
	// Editor-only conveniences (free debug actions, tutorial overrides).
	public static bool IS_EDITOR = false;
	// Offline only: fill the battle log with made-up attacks.
	public static bool generateFakeBattleLogs = false;
}

/// <summary>
/// Two global states changed only through these setters: the game state and the in-game state.
/// Normal is another name for Game in both enums. SetLinkMenuState is the only setter that changes
/// both; each other one changes just its own state.
/// </summary>
public static class GameManager {
	public enum GameState { Loading, Game, LinkMenu, Normal = Game }
	public enum InGameState { Game, Dialog, LinkMenu, Normal = Game }

	private static GameState gameState = GameState.Game;
	private static InGameState inGameState = InGameState.Game;

	public static GameState GetGameState () {
		return gameState;
	}

	public static InGameState GetInGameState () {
		return inGameState;
	}

	public static void SetLoadingGameState () {
		gameState = GameState.Loading;
	}

	public static void SetGameGameState () {
		gameState = GameState.Game;
	}

	public static void SetPlayInGameState () {
		inGameState = InGameState.Game;
	}

	public static void SetDialogInGameState () {
		inGameState = InGameState.Dialog;
	}

	public static void SetLinkMenuState () {
		gameState = GameState.LinkMenu;
		inGameState = InGameState.LinkMenu;
	}
}

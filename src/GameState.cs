/// <summary>
/// Five game states; WinManager sets WinLoseScreen when a win starts.
/// </summary>
public enum GameState
{
    Game,
    PauseAndOptions,
    WinLoseScreen,
    Fading,
    MainMenu
}

/*
 * Ends play with a win: sets the win/lose state, stops combat, then fades to the named scene.
 */
using UnityEngine;

public class WinManager : ManagerBase<WinManager>
{
    [SerializeField] FadingSceneLoader fadingSceneLoader;
    public void Win(string sceneName)
    {
        Statics.GameState = GameState.WinLoseScreen;
        CombatOverlayManager.Instance.StopCombat();
        fadingSceneLoader.FadeLoadScene(sceneName, false);
    }
}

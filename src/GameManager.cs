using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public CounterBehavior m_counter;

    // The game starts paused while the map shows; the counter's end unpauses it.
    private bool m_paused = true;

    void Awake()
    {
        instance = this;
    }

    public bool isGamePaused()
    {
        return m_paused;
    }

    /// <summary>
    /// Time keeps running while paused, since the counter waits then.
    /// </summary>
    public void pauseGame(bool pause)
    {
        m_paused = pause;
        GUIManager.instance.setGuiState(pause ? GUIManager.GuiState.Pause : GUIManager.GuiState.Game);
    }

    /// <summary>
    /// The map's play button: the one place where a run starts.
    /// </summary>
    public void startGame()
    {
        AssetsUnlocker.instance.OnStart();
        InputController.instance.startGame();
        m_counter.StartCounter();
    }

    public void Respawn()
    {
        InputController.instance.startGame();
        PlayerController.instance.changeSlots(SlotPosition.Center);
        pauseGame(false);
    }
}

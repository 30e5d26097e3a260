/*
 * Keeps which of three GUI states is current, reachable through a static instance set on Awake.
 * Changing the state shows the map object only in Map.
 */
using UnityEngine;

public class GUIManager : MonoBehaviour
{
    public enum GuiState { Map, Game, Pause }

    /// <summary>
    /// Null until Awake runs; GameManager.pauseGame reaches the GUI state through this.
    /// </summary>
    public static GUIManager instance;
    public GameObject m_map;

    /// <summary>
    /// Starts as Map, but m_map is only shown or hidden once setGuiState is called.
    /// </summary>
    private GuiState m_guiState = GuiState.Map;

    void Awake()
    {
        instance = this;
    }

    public GuiState getGuiState()
    {
        return m_guiState;
    }

    /// <summary>
    /// The map shows only in the Map state.
    /// </summary>
    public void setGuiState(GuiState state)
    {
        m_guiState = state;
        m_map.SetActive(state == GuiState.Map);
    }
}

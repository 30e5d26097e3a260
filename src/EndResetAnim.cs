/*
 * Resets the end-game and map sprites and panels to their starting alpha values; Awake does this
 * once, and the method is public so it can be run again.
 */
using UnityEngine;

public class EndResetAnim : MonoBehaviour
{
    public UISprite m_GameOver;
    public UISprite m_GameOverShadow;
    public UISprite m_Map;
    public UISprite m_MapShadow;
    public UIPanel m_endGameR;
    public UIPanel m_MapR;

    private void Awake()
    {
        OnMapEndAnimations();
    }


    public void OnMapEndAnimations()
    {     
        // All four sprites must be active.
        Helper.Assert(m_GameOver.gameObject.activeInHierarchy && m_GameOverShadow.gameObject.activeInHierarchy 
            && m_Map.gameObject.activeInHierarchy && m_MapShadow.gameObject.activeInHierarchy);

        m_GameOver.alpha = m_endGameR.alpha = m_MapR.alpha =  1.0f;

        m_GameOverShadow.alpha = 0.67058825f;
        m_MapShadow.alpha =m_Map.alpha = 0.01f;
    }
}

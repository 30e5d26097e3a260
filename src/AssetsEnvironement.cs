using UnityEngine;

/// <summary>
/// Serializable lets Unity show and save these fields when this class is a field of a component.
/// </summary>
[System.Serializable()]
public class AssetsEnvironement {
    public PlatformObject[] m_platformObject;             // liste des platformes accessibles dans l'environnement
    public SceneObject[] m_sceneObject;                   // liste des objets de décor
    public ObstacleObject[] m_obstacleObject;             // liste des obstacles
    public Texture2D m_skybox;                            // texture du ciel
    public Color m_fogColor;                              // couleur du brouillard
    /// <summary>
    /// The default only applies to new instances; values saved in the inspector replace it.
    /// </summary>
    public float m_propability = 0.2f;                    // probabilité pour un objet décoratif d'apparaitre à côte d'une platforme.
}

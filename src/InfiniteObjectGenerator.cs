using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lays the current theme's pieces ahead of the player and brings them to it: the player stays
/// near z = 0, pieces move toward -z, new ones are laid at the far end and those left behind go.
/// </summary>
public class InfiniteObjectGenerator : MonoBehaviour
{
    public static InfiniteObjectGenerator instance;

    public float slotDistance = 2f;
    public float speed = 10f;
    public float horizon = 60f;   // how far ahead the track is laid
    public float behind = 10f;    // how far behind the player pieces are kept

    private InfiniteObjectManager m_manager;
    private List<InfiniteObject> m_laid = new List<InfiniteObject>();
    private Queue<ObstacleObject> m_obstacleQueue = new Queue<ObstacleObject>();
    private float m_farEnd;

    void Awake()
    {
        instance = this;
        m_manager = GetComponent<InfiniteObjectManager>();
    }

    /// <summary>
    /// Called by the engine, and by AssetsUnlocker after it has cleared the old theme's pieces.
    /// </summary>
    public void Start()
    {
        m_laid.Clear();
        m_farEnd = -behind;
        // The theme loads some frames after the engine's own Start.
        if (m_manager.platforms.Length == 0)
            return;
        LayPlatform(true);
        while (m_farEnd < horizon)
            LayPlatform(false);
    }

    public void clearObstacleQueue()
    {
        m_obstacleQueue.Clear();
    }

    void Update()
    {
        if (GameManager.instance.isGamePaused() || m_laid.Count == 0)
            return;

        Vector3 step = new Vector3(0f, 0f, -speed * Time.deltaTime);
        foreach (InfiniteObject piece in m_laid)
            piece.transform.position += step;
        m_farEnd += step.z;

        foreach (InfiniteObject piece in m_laid.FindAll(p => p.transform.position.z < -behind))
        {
            Destroy(piece.gameObject);
            m_laid.Remove(piece);
        }

        while (m_farEnd < horizon)
            LayPlatform(false);
    }

    void LayPlatform(bool first)
    {
        PlatformObject platform = Lay(m_manager.platforms[Random.Range(0, m_manager.platforms.Length)], m_manager.platformParent);
        // A platform is as long as its collider, and its origin is its middle.
        float length = platform.collider.bounds.size.z;
        float middle = m_farEnd + length / 2f;
        platform.transform.position = new Vector3(0f, 0f, middle);
        m_farEnd += length;

        Lay(m_manager.scenes[Random.Range(0, m_manager.scenes.Length)], m_manager.sceneParent).transform.position
            = new Vector3(slotDistance * 3f, 0f, middle);

        if (first)
            return;
        if (m_obstacleQueue.Count == 0)
            foreach (ObstacleObject obstacle in m_manager.obstacles)
                m_obstacleQueue.Enqueue(obstacle);
        Lay(m_obstacleQueue.Dequeue(), m_manager.obstacleParent).transform.position
            = new Vector3(Random.Range(-1, 2) * slotDistance, 0f, middle);
    }

    T Lay<T>(T prefab, GameObject parent) where T : InfiniteObject
    {
        T piece = Instantiate(prefab);
        piece.transform.parent = parent.transform;
        m_laid.Add(piece);
        return piece;
    }
}

/*
 * Keeps the obstacles and coins that overlap one lane's collider and tells the Autopilot when one
 * comes close. OnTriggerEnter adds objects. LateUpdate removes objects that were deactivated or no
 * longer overlap. It also copies objects with z below 3.0 into the close list and calls
 * ObstacleAppeared for each new one, so SetDelegate must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class DetectorTrigger : MonoBehaviour
{
    private Autopilot m_autopilotManager;
    public SlotPosition m_slot;
    [HideInInspector]
    public List<GameObject> m_obstacleInTrigger = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> m_closeObstacleInTrigger = new List<GameObject>();

    public void SetDelegate(Autopilot autopilot)
    {
        m_autopilotManager = autopilot;
    }

    void OnDisable()
    {
        m_obstacleInTrigger.Clear();
        m_closeObstacleInTrigger.Clear();
    }

    void LateUpdate()
    {
        // Iterates backwards because entries are removed during the loop.
        for (int a = m_obstacleInTrigger.Count - 1; a >= 0; --a)
        {
            GameObject go = m_obstacleInTrigger[a];
            if (!go.activeInHierarchy || !gameObject.collider.bounds.Intersects(go.collider.bounds))
            {
                if (m_closeObstacleInTrigger.Contains(go))
                {
                    m_closeObstacleInTrigger.Remove(go);
                }
                m_obstacleInTrigger.Remove(go);
            }
            else
            {
                // Adding to the close list before notifying means each object triggers
                // ObstacleAppeared only once while it stays.
                if (go.transform.position.z < 3.0f && m_closeObstacleInTrigger.Contains(go) == false)
                {
                    m_closeObstacleInTrigger.Add(go);
                    m_autopilotManager.ObstacleAppeared();
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        //must follow the same layer check of the player
        if (other.gameObject.layer == LayerMask.NameToLayer("Obstacle") || other.gameObject.layer == LayerMask.NameToLayer("MovingObstacle"))
        {
            GameObject objectRoot = null;
            // Stores the collider's own GameObject even when ObstacleObject sits on the parent;
            // Autopilot resolves the parent later.
            if (other.GetComponent<ObstacleObject>() != null || other.transform.parent.GetComponent<ObstacleObject>() != null)
            {
                objectRoot = other.gameObject;
            }

            Helper.Assert(objectRoot != null);

            if (m_obstacleInTrigger.Contains(objectRoot) == false)
            {
                m_obstacleInTrigger.Add(objectRoot);
            }
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Default"))
        {
            if (other.GetComponent<CoinObject>() != null)
            {
                if (!m_obstacleInTrigger.Contains(other.gameObject))
                {
                    m_obstacleInTrigger.Add(other.gameObject);
                }
            }
        }
    }
}

/*
 * Lets the player drag a level map vertically and keeps the map's edges covering the camera view.
 * Awake measures the view's top and bottom world heights, scales the map by screen aspect, and
 * puts its bottom edge on the view's bottom. Update raycasts on layer 5: a press forwards clicks
 * to level objects and records the pointer height, and a held press turns height changes into
 * m_delta. Each frame, that delta is eased to zero and clamped so no edge enters the view.
 * Enabling starts a coroutine that scrolls the avatar toward mid-screen.
 */
using UnityEngine;
using System.Collections;

public class MapInteraction : MonoBehaviour
{
    public Camera m_renderCam;
    public MapLeveling m_mapLeveling;
    public Collider m_mapCollider;
    public Transform m_mapSystemTr;
    public Transform m_avatar;
    public float m_slipSmooth = 2f;

    private float m_mapClickTime = -1f;
    private Vector3 m_touchStartPosition;
    /// <summary>
    /// Last pointer world height; PositiveInfinity marks a press that missed layer 5, so the next
    /// drag hit only re-seeds it.
    /// </summary>
    private float m_Y = 0f;
    private float m_delta = 0f;
    /// <summary>
    /// Lerp factor for slipping; any value of 1 or more (100 is used) stops it.
    /// </summary>
    private float m_deltaTime = 0f;
    private float m_topBound;
    private float m_bottomBound;

    void Awake ()
    {
        //map edge setup
        m_topBound = m_renderCam.ViewportToWorldPoint(new Vector3(0.5f, 1f, m_mapCollider.transform.position.z)).y;
        m_bottomBound = m_renderCam.ViewportToWorldPoint(new Vector3(0.5f, 0f, m_mapCollider.transform.position.z)).y;
        
        //scale of map
        float aspect = (float)Screen.width/Screen.height;
        // Example: a 16:9 screen gives aspect 1.778 and scale 2.667.
        float scale = aspect * 1.5f;
        m_mapSystemTr.localScale = new Vector3(scale, scale, 1f);
        Vector3 pos = m_mapSystemTr.position;
        // Moves the collider's bottom to 0.001 above the view's bottom edge.
        pos.y += m_bottomBound - m_mapCollider.bounds.min.y + 0.001f;
        m_mapSystemTr.position = pos;
    }

    void OnEnable ()
    {
        // Stops any leftover slip from fighting the centering coroutine.
        m_deltaTime = 100f;
        m_delta = 0f;
        StartCoroutine(centerAvatarCor());
    }

    void OnDisable ()
    {
        // A trail time of zero hides the trail while the map is off; centering sets it back to
        // 0.5.
        m_avatar.GetComponent<TrailRenderer>().time = 0;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = m_renderCam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hitObj;
            if (Physics.Raycast(ray, out hitObj, Mathf.Infinity, 1 << 5))
            {
                CheckMapHit(hitObj, Input.mousePosition);
            
                m_Y = m_renderCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,
                                                            m_mapCollider.transform.position.z  )).y;
                m_deltaTime = 100f;
            }
            else
                m_Y = Mathf.Infinity;
        }

        else if (Input.GetMouseButton(0))
        {
            Ray ray = m_renderCam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hitObj;
            if (Physics.Raycast(ray, out hitObj, Mathf.Infinity, 1 << 5))
            {
                CheckTextureMap(hitObj, Input.mousePosition);
            }
        }

        ////Map slipping simulation
        if (m_deltaTime < 1f)
        {
            // Fades from m_delta to zero as m_deltaTime goes from 0 to 1; with m_slipSmooth 2 this
            // takes about half a second.
            float delta = Mathf.Lerp(m_delta, 0, m_deltaTime);
            Vector3 position = m_mapSystemTr.position;

            // A move is allowed only if the bottom edge stays below the view bottom (upward) or
            // the top edge stays above the view top (downward); otherwise the edge is snapped
            // flush.
            if ((delta > 0f && m_mapCollider.bounds.min.y + delta < m_bottomBound) ||
                (delta < 0f && m_mapCollider.bounds.max.y + delta > m_topBound))
                m_mapSystemTr.position += delta * Vector3.up;
            else if (delta > 0f)
            {
                position.y += m_bottomBound - m_mapCollider.bounds.min.y + 0.001f;
                m_mapSystemTr.position = position;
            }
            else if (delta < 0f)
            {
                position.y += m_topBound - m_mapCollider.bounds.max.y - 0.001f;
                m_mapSystemTr.position = position;
            }
            m_deltaTime += Time.deltaTime * m_slipSmooth;
        }
    }

    IEnumerator centerAvatarCor()
    {
        // No scroll is needed when the avatar is above the lowest 10% and below the top 20% of the
        // view.
        float diff = Mathf.Abs(m_topBound - m_bottomBound);
        if (m_avatar.position.y > m_bottomBound + diff * 0.1f &&
            m_avatar.position.y < m_topBound - diff * 0.2f)
        {
            m_avatar.GetComponent<TrailRenderer>().time = 0.5f;
            yield break;
        }

        yield return new WaitForSeconds(0.5f);
        float t = 0f;
        float mapStartY = m_mapSystemTr.position.y;
        // The target shifts the map by the avatar's height, bringing the avatar to world y 0.
        float mapTargetY = m_mapSystemTr.position.y - m_avatar.position.y;
        while (t <= 1f)
        {
            t += Time.deltaTime * 3f;
            Vector3 pos = m_mapSystemTr.position;
            float val = Mathf.Lerp(mapStartY, mapTargetY, t);
            m_mapSystemTr.position = new Vector3(pos.x, val, pos.z);
            // Stops early when the scroll would pull an edge into view, snapping that edge to the
            // bound.
            if (mapStartY < mapTargetY && m_mapCollider.bounds.min.y > m_bottomBound)
            {
                pos.y = val + m_bottomBound - m_mapCollider.bounds.min.y + 0.001f;
                m_mapSystemTr.position = pos;
                break;
            }
            else if (mapStartY > mapTargetY && m_mapCollider.bounds.max.y < m_topBound)
            {
                pos.y = val + m_topBound - m_mapCollider.bounds.max.y - 0.001f;
                m_mapSystemTr.position = pos;
                break;
            }
            // Keeps Update's slipping off while this animation runs.
            m_deltaTime = 100f;    
            yield return 0;
        }
        m_avatar.GetComponent<TrailRenderer>().time = 0.5f;
    }
    private void CheckTextureMap(RaycastHit hit, Vector3 position)
    {
        // The press missed the map, so this hit only sets the starting height.
        if (float.IsPositiveInfinity(m_Y))
        {
            m_Y = m_renderCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y,
                                                        m_mapCollider.transform.position.z)).y;
            m_deltaTime = 100f;
        }
        else
        {
            if (m_mapCollider == hit.collider)
            {
                Vector3 curPosition = m_renderCam.ScreenToWorldPoint(new Vector3(position.x, position.y,
                                                                             m_mapCollider.transform.position.z));
                m_delta = curPosition.y - m_Y;
                m_deltaTime = 0f;
                m_Y = curPosition.y;
            }
        }
    }

    private void CheckMapHit(RaycastHit hit, Vector3 position)
    {
        // Records the click time only once more than 0.8 seconds have passed since the last
        // recorded one.
        if (m_mapClickTime + 0.8f < Time.time)
        {
            m_mapClickTime = Time.time;
        }
        foreach (Maps map in m_mapLeveling.m_maps)
        {
            // Forwards the click to the hit level, skipping the level the avatar already stands
            // on.
            if (map.m_map.collider == hit.collider && 
                map.m_map != Assets.Plugins.SmartLevelsMap.Scripts.LevelsMap.GetAvatarOnLevel())
            {
                map.m_map.OnMouseButtonDown();
            }
        }
    }
}

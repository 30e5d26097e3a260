using UnityEngine;

/// <summary>
/// Runs in one of three lanes while the track comes to it: glides between lanes, jumps, slides,
/// turns and attacks. The tuning floats are read where they act, since Autopilot scales them.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public static PlayerController instance;

    public float horizontalSpeed = 10f;
    public float slideDuration = 0.8f;
    public float gravity = 40f;
    public float jumpHeight = 2f;

    private float m_targetX;
    private float m_height;
    private float m_verticalSpeed;
    private bool m_inAir;
    private float m_slideTimeLeft;

    void Awake()
    {
        instance = this;
    }

    float LaneWidth()
    {
        return InfiniteObjectGenerator.instance.slotDistance;
    }

    public SlotPosition getCurrentSlotPosition()
    {
        return (SlotPosition)Mathf.RoundToInt(m_targetX / LaneWidth());
    }

    public void changeSlots(bool right)
    {
        changeSlots((SlotPosition)Mathf.Clamp((int)getCurrentSlotPosition() + (right ? 1 : -1), -1, 1));
    }

    public void changeSlots(SlotPosition slot)
    {
        m_targetX = (int)slot * LaneWidth();
    }

    public void moveHorizontally(float amount)
    {
        m_targetX = Mathf.Clamp(m_targetX + amount, -LaneWidth(), LaneWidth());
    }

    /// <summary>
    /// 0 is the left lane, 1 the right one.
    /// </summary>
    public void moveHorizontallyTo(float t)
    {
        m_targetX = Mathf.Lerp(-LaneWidth(), LaneWidth(), t);
    }

    /// <summary>
    /// The callers pass forced false; fromQueue tells a jump that waited in InputController's queue.
    /// </summary>
    public void jump(bool forced, bool fromQueue)
    {
        if (m_inAir)
            return;
        m_inAir = true;
        m_verticalSpeed = Mathf.Sqrt(2f * gravity * jumpHeight);
    }

    public bool inAir()
    {
        return m_inAir;
    }

    public void slide()
    {
        if (IsSliding())
            return;
        m_slideTimeLeft = slideDuration;
        animation.Play(GetComponent<PlayerAnimation>().runSlideAnimationName);
    }

    public bool IsSliding()
    {
        return m_slideTimeLeft > 0f;
    }

    /// <summary>
    /// True while the platform under the player is a turn platform; fromInput only tells that
    /// input asks.
    /// </summary>
    public bool abovePlatform(bool fromInput)
    {
        RaycastHit hit;
        if (!Physics.Raycast(new Ray(transform.position + Vector3.up, Vector3.down), out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Default")))
            return false;
        PlatformObject platform = hit.collider.GetComponent<PlatformObject>();
        return platform != null && platform.isTurnPlatform;
    }

    public void turn(bool right, bool fromInput)
    {
        Vector3 angles = transform.eulerAngles;
        angles.y += right ? 90f : -90f;
        transform.eulerAngles = angles;
    }

    public void attack()
    {
        animation.Play(GetComponent<PlayerAnimation>().attackAnimationName);
    }

    void Update()
    {
        if (GameManager.instance.isGamePaused())
            return;

        if (m_inAir)
        {
            // The mean speed over the frame keeps the peak at jumpHeight.
            m_verticalSpeed -= gravity * Time.deltaTime;
            m_height += (m_verticalSpeed + gravity * Time.deltaTime / 2f) * Time.deltaTime;
            if (m_height <= 0f)
            {
                m_height = 0f;
                m_inAir = false;
            }
        }
        m_slideTimeLeft -= Time.deltaTime;

        Vector3 position = transform.position;
        position.x = Mathf.MoveTowards(position.x, m_targetX, horizontalSpeed * Time.deltaTime);
        position.y = m_height;
        transform.position = position;
    }
}

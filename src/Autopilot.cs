/*
 * Plays the game automatically while enabled. Three DetectorTrigger lanes report obstacles and
 * coins, and ObstacleAppeared picks a target lane from them. ProcessSolution chooses a detector,
 * and PerformMove turns it into queued moves in the shared moveType list. The performActions
 * coroutine then carries those moves out over several frames. While enabled, the component also
 * scales several PlayerController and animation settings, and it undoes that scaling on disable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class Autopilot : MonoBehaviour
{
    /// <summary>
    /// Found by the "Player" tag in Start, so it is still null during the first OnEnable.
    /// </summary>
    private PlayerController m_playerController;
    public DetectorTrigger m_detectorLeft, m_detectorMiddle, m_detectorRight;

    /// <summary>
    /// Filled by PerformMove with a lane move first and then possibly Slide or InAir;
    /// performActions consumes it front to back.
    /// </summary>
    private List<E_MoveType> moveType = new List<E_MoveType>();

    enum E_MoveType
    {
        Right,
        Left,
        InAir,
        Slide,
        Center
    }

    /// <summary>
    /// Applies the autopilot tuning the first time: horizontal and slide-animation speed times 2.5,
    /// slide duration divided by 2.5, gravity doubled, jump height times 1.5. OnEnable runs before
    /// Start, and its null check keeps these factors from being applied twice.
    /// </summary>
    void Start()
    {
        m_playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        m_playerController.horizontalSpeed *= 2.5f;
        m_playerController.slideDuration /= 2.5f;

        m_detectorLeft.SetDelegate(this);
        m_detectorMiddle.SetDelegate(this);
        m_detectorRight.SetDelegate(this);
        PlayerAnimation anim = m_playerController.GetComponent<PlayerAnimation>();
        anim.animation[anim.runSlideAnimationName].speed *= 2.5f;
        m_playerController.gravity *= 2;
        m_playerController.jumpHeight *= 1.5f;
    }

    void OnEnable()
    {
        // Skipped on the first enable; on any later re-enable this repeats the scaling that
        // OnDisable removed.
        if (m_playerController != null)
        {
            m_playerController.slideDuration /= 2.5f;
            m_playerController.horizontalSpeed *= 2.5f;
            PlayerAnimation anim = m_playerController.GetComponent<PlayerAnimation>();
            anim.animation[anim.runSlideAnimationName].speed *= 2.5f;
            m_playerController.gravity *= 2;
            m_playerController.jumpHeight *= 1.5f;
        }
    }

    /// <summary>
    /// Divides out the same factors, so a disable/enable pair leaves the values as they were; for
    /// example, slideDuration 1.0 is 0.4 while enabled and 1.0 again afterwards.
    /// </summary>
    void OnDisable()
    {
        if (m_playerController == null)
            return;
        m_playerController.slideDuration *= 2.5f;
        PlayerAnimation anim = m_playerController.GetComponent<PlayerAnimation>();
        anim.animation[anim.runSlideAnimationName].speed /= 2.5f;
        m_playerController.horizontalSpeed /= 2.5f;
        m_playerController.gravity /= 2;
        m_playerController.jumpHeight /= 1.5f;
    }

    void OnDestroy()
    {
        m_playerController = null;
    }

    /// <summary>
    /// Called by a DetectorTrigger each time an object newly enters its close range. Lanes in
    /// bestSolution are preferred; lanes in possibleSolution are passable with a slide or jump. The
    /// chosen list goes to ProcessSolution, which fills moveType.
    /// </summary>
    public void ObstacleAppeared()
    {
        SlotPosition playerPos = m_playerController.getCurrentSlotPosition();

        List<DetectorTrigger> possibleSolution = new List<DetectorTrigger>();
        List<DetectorTrigger> bestSolution = new List<DetectorTrigger>();
        List<DetectorTrigger> allDetectors = new List<DetectorTrigger>(new DetectorTrigger[] { m_detectorLeft, m_detectorMiddle, m_detectorRight });
        bool coinsOnLane = false;
        moveType.Clear();
        // Moves left over from an earlier decision are dropped before planning again; stopping by
        // name works because performActions is started with the string overload.
        StopCoroutine("performActions");

        // Any lane holding a coin, close or not, goes into both lists.
        allDetectors.ForEach(
            delegate(DetectorTrigger d)
        {
            //Always get the coins
            if (d.m_obstacleInTrigger.Any(v => v.GetComponent<CoinObject>() != null))
            {
                bestSolution.Add(d);
                possibleSolution.Add(d);
                coinsOnLane = true;   
            }
        });

        // With coins present, the lists stay limited to coin lanes and the obstacle rules below
        // are skipped.
        if (coinsOnLane)
        {
        }
        else if (m_playerController.IsSliding() || m_playerController.inAir())
        {
            // Bests stays empty here, so the final choice uses possibleSolution with slide or jump
            // allowed.
            allDetectors.ForEach(
                delegate(DetectorTrigger d)
            {
                if (d.m_closeObstacleInTrigger.Count == 0)
                    possibleSolution.Add(d);
            });
        }
        else
        {
            allDetectors.ForEach(
                    delegate(DetectorTrigger d)
                    {
                        // Objects without an ObstacleObject are dropped first, so a lane whose
                        // close objects all resolve to null also passes, since TrueForAll on an
                        // empty list is true.
                        if (d.m_closeObstacleInTrigger.Count == 0 || d.m_closeObstacleInTrigger.Select(c => GetObstacleComponentTransform(c.transform)).Where(t => t != null).ToList().TrueForAll(delegate(Transform v)
                        {
                            return (v.GetComponent<ObstacleObject>().obstacleType != E_ObstacleType.Big);
                        }))
                        {
                            possibleSolution.Add(d);
                        }
                        if (d.m_closeObstacleInTrigger.Count == 0)
                            bestSolution.Add(d);
                    });
        }

        Helper.Assert(bestSolution.Count <= possibleSolution.Count);

        List<Transform> middleObstacles = new List<Transform>();
        m_detectorMiddle.m_closeObstacleInTrigger.ForEach(delegate(GameObject v)
        {
            Transform obstacleTr = GetObstacleComponentTransform(v.transform);
            if (obstacleTr != null)
            {
                middleObstacles.Add(obstacleTr);
            }
        });

        // Uses a tighter bound (z at most 2.5) than the 3.0 the detector uses to mark an object
        // close.
        bool detectedMiddleObstacleClose =
            middleObstacles.Count > 0
            && middleObstacles.Any(delegate(Transform v)
        {
            return (v.position.z <= 2.5f);
        });

        // Example: the player is Left, a close Big obstacle is on the left, the middle is empty
        // and a close Jump obstacle is on the right. Then possible is [Middle, Right] and best is
        // [Middle]. No middle obstacle exists, so ProcessSolution(best, Left, false) chooses
        // Middle and queues Center.
        if(coinsOnLane)
        {
            ProcessSolution(bestSolution, playerPos, true);
        }
        else if (bestSolution.Count > 0 && !((playerPos == SlotPosition.Right || playerPos == SlotPosition.Left) && detectedMiddleObstacleClose))
        {
            ProcessSolution(bestSolution, playerPos, false);
        }
        else
        {
            ProcessSolution(possibleSolution, playerPos, true);
        }

        StartCoroutine("performActions");
    }

    /// <summary>
    /// Prefers the player's own lane, then the middle, then the far lane; from the centre without
    /// the middle lane in the list, it takes a random entry.
    /// </summary>
    private void ProcessSolution(List<DetectorTrigger> solution, SlotPosition playerPosition, bool mustSlideJump)
    {
        if (playerPosition == SlotPosition.Center)
        {
            if (solution.Contains(m_detectorMiddle))
            {
                PerformMove(m_detectorMiddle, playerPosition, mustSlideJump);
            }
            else
            {
                SafePerformMoveOnRandom(solution, playerPosition, mustSlideJump);
            }
        }
        else if (playerPosition == SlotPosition.Left)
        {
            if (solution.Contains(m_detectorLeft))
            {
                PerformMove(m_detectorLeft, playerPosition, mustSlideJump);
            }
            else if (solution.Contains(m_detectorMiddle))
            {
                PerformMove(m_detectorMiddle, playerPosition, mustSlideJump);
            }
            else if (solution.Contains(m_detectorRight))
            {
                PerformMove(m_detectorRight, playerPosition, mustSlideJump);
            }
            else
            {
                SafePerformMoveOnRandom(solution, playerPosition, mustSlideJump);
            }
        }
        else if (playerPosition == SlotPosition.Right)
        {
            if (solution.Contains(m_detectorRight))
            {
                PerformMove(m_detectorRight, playerPosition, mustSlideJump);
            }
            else if (solution.Contains(m_detectorMiddle))
            {
                PerformMove(m_detectorMiddle, playerPosition, mustSlideJump);
            }
            else if (solution.Contains(m_detectorLeft))
            {
                PerformMove(m_detectorLeft, playerPosition, mustSlideJump);
            }
            else
            {
                SafePerformMoveOnRandom(solution, playerPosition, mustSlideJump);
            }
        }
        else
        {
            Helper.Assert(false);
        }
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, giving an index from 0 to Count-1. An
    /// empty list keeps the current lane, so only the slide or jump check can still queue a move.
    /// </summary>
    private void SafePerformMoveOnRandom(List<DetectorTrigger> list, SlotPosition playerPosition, bool mustSlideJump)
    {
        if (list.Count > 0)
        {
            PerformMove(list[UnityEngine.Random.Range(0, list.Count)], playerPosition, mustSlideJump);
        }
        else
        {
            if (playerPosition == SlotPosition.Left)
            {
                PerformMove(m_detectorLeft, playerPosition, mustSlideJump);
            }
            else if (playerPosition == SlotPosition.Right)
            {
                PerformMove(m_detectorRight, playerPosition, mustSlideJump);
            }
            else if (playerPosition == SlotPosition.Center)
            {
                PerformMove(m_detectorMiddle, playerPosition, mustSlideJump);
            }
            else
            {
                Helper.Assert(false);
            }
        }
    }

    /// <summary>
    /// Adds nothing for the lane when the detector's slot equals playerPosition. Example: the
    /// player is Center, the detector is Left with only Duck obstacles, mustSlideJump is true and
    /// the player is not sliding, so moveType becomes [Left, Slide].
    /// </summary>
    private void PerformMove(DetectorTrigger d, SlotPosition playerPosition, bool mustSlideJump)
    {
        if (playerPosition == SlotPosition.Center)
        {
            if (d.m_slot == SlotPosition.Left)
            {
                moveType.Add(E_MoveType.Left);
            }
            else if (d.m_slot == SlotPosition.Right)
            {
                moveType.Add(E_MoveType.Right);
            }
        }
        else if (playerPosition == SlotPosition.Left)
        {
            if (d.m_slot == SlotPosition.Right)
            {
                moveType.Add(E_MoveType.Right);
            }
            else if (d.m_slot == SlotPosition.Center)
            {
                moveType.Add(E_MoveType.Center);
            }
        }
        else if (playerPosition == SlotPosition.Right)
        {
            if (d.m_slot == SlotPosition.Left)
            {
                moveType.Add(E_MoveType.Left);
            }
            else if (d.m_slot == SlotPosition.Center)
            {
                moveType.Add(E_MoveType.Center);
            }
        }

        List<Transform> obstacles = new List<Transform>();
        d.m_closeObstacleInTrigger.ForEach(delegate(GameObject v)
        {
            Transform obstacleTr = GetObstacleComponentTransform(v.transform);
            if (obstacleTr != null)
            {
                obstacles.Add(obstacleTr);
            }
        });

        if (mustSlideJump)
        {
            // A lane that mixes Duck and Jump obstacles, or has none, gets neither action; the
            // early return keeps Slide and InAir from both being queued.
            if (!m_playerController.IsSliding() && obstacles.Count != 0 && obstacles.TrueForAll(delegate(Transform v) { return v.GetComponent<ObstacleObject>().obstacleType == E_ObstacleType.Duck; }))
            {
                moveType.Add(E_MoveType.Slide);
                return;
            }

            if (!m_playerController.inAir() && obstacles.Count != 0 && obstacles.TrueForAll(delegate(Transform v) { return v.GetComponent<ObstacleObject>().obstacleType == E_ObstacleType.Jump; }))
            {
                moveType.Add(E_MoveType.InAir);                
            }
        }
    }

    /// <summary>
    /// Returns the transform holding ObstacleObject, either the collider's own or its parent's when
    /// the collider has only an ObstacleTrigger; otherwise it returns null, which callers filter
    /// out.
    /// </summary>
    private Transform GetObstacleComponentTransform(Transform tr)
    {
        ObstacleObject obstObj = tr.GetComponent<ObstacleObject>();
        if (obstObj == null)
        {
            if (tr.GetComponent<ObstacleTrigger>())
            {
                obstObj = tr.parent.GetComponent<ObstacleObject>();
            }
        }

        if (obstObj == null)
            return null;

        return obstObj.transform;
    }

    /// <summary>
    /// A lane move is skipped if the player already stands in that slot. Otherwise it changes slot,
    /// tells the main camera the direction (true for right), and waits 0.1 s before the next move.
    /// </summary>
    private IEnumerator performActions()
    {
        while (moveType.Count > 0)
        {
            E_MoveType t = moveType.First();
            moveType.RemoveAt(0);
            switch (t)
            {
                case E_MoveType.InAir:
                    Camera.main.SendMessage("OnJump", SendMessageOptions.RequireReceiver);
                    m_playerController.jump(false, false);
                    break;
                case E_MoveType.Slide:
                    Camera.main.SendMessage("OnSlide", SendMessageOptions.RequireReceiver);
                    m_playerController.slide();
                    break;
                case E_MoveType.Right:
                    if (m_playerController.getCurrentSlotPosition() == SlotPosition.Right)
                        break;
                    m_playerController.changeSlots(SlotPosition.Right);
                    Camera.main.SendMessage("OnSlotChanged", true, SendMessageOptions.RequireReceiver);
                    yield return new WaitForSeconds(0.1f);
                    break;
                case E_MoveType.Left:
                    if (m_playerController.getCurrentSlotPosition() == SlotPosition.Left)
                        break;
                    Camera.main.SendMessage("OnSlotChanged", false, SendMessageOptions.RequireReceiver);
                    m_playerController.changeSlots(SlotPosition.Left);
                    yield return new WaitForSeconds(0.1f);
                    break;
                case E_MoveType.Center:
                    if (m_playerController.getCurrentSlotPosition() == SlotPosition.Center)
                        break;
                    // Moving to the centre from Left is a move to the right.
                    bool right = m_playerController.getCurrentSlotPosition() == SlotPosition.Left;
                    Camera.main.SendMessage("OnSlotChanged", right, SendMessageOptions.RequireReceiver);
                    m_playerController.changeSlots(SlotPosition.Center);
                    yield return new WaitForSeconds(0.1f);
                    break;
            }
        }
    }
}

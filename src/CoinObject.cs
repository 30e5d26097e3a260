/*
 * Carries no members; it marks a coin's object by its type.
 */
using UnityEngine;

public class CoinObject : MonoBehaviour
{
}

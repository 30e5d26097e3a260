// Stand-in for the glow image effect of the renderer: only its tint, which the themes set.
using UnityEngine;

public class GlowEffect : MonoBehaviour
{
    public Color glowTint;
}

/*
 * Repeatedly switches a set of UI images between two colors: FlashOn and FlashOff each recolor the
 * images, then schedule the other after their own delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlashGUIImage : MonoBehaviour
{
    [Tooltip("The images that will change color or flash")]
    public Image[] targetImages;

    [Tooltip("How much time before the next color will start")]
    public float timeOn;

    [Tooltip("How much time before the other color will flash again")]
    public float timeOff;

    [Tooltip("The color that will flash on the images")]
    public Color colorOn;

    [Tooltip("The color that will flash off the images")]
    public Color colorOff;

    bool isOn = true;
    // Use this for initialization
    void Start()
    {
        FlashOn();
    }

    void FlashOn()
    {
        SetAllImagesColor(targetImages, colorOn);
        // Invoke finds the method by its name string, so renaming FlashOff or FlashOn stops the
        // cycle.
        Invoke("FlashOff", timeOn);
    }

    void FlashOff()
    {
        SetAllImagesColor(targetImages, colorOff);
        Invoke("FlashOn", timeOff);
    }

    void SetAllImagesColor(Image[] images, Color color)
    {
        foreach(Image img in images)
        {
            // Each element must be non-null.
            img.color = color;
        }
    }
}

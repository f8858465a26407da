/*
 * Gives a UI button press feedback: pressing shrinks it to minSize, and releasing restores the
 * scale read in Awake and can play the button sound. With eventAlphaThreshold, pixels under half
 * opacity don't take clicks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonSize : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    RectTransform rTransform;
    Image imageButton;

    public bool eventAlphaThreshold = false;
    public float minSize = 0.9f;
    float normSize = 1.0f;

    public bool PlaySound = true;

    void Awake()
    {
        rTransform = GetComponent<RectTransform>();
        imageButton = GetComponent<Image>();
        // Only x is read and applied to all three axes on release, so a non-uniform starting scale
        // comes back uniform.
        normSize = rTransform.localScale.x;
    }

    void Start()
    {
        if (eventAlphaThreshold)
        {
            imageButton.alphaHitTestMinimumThreshold = 0.5f;
        }
    }


    public void OnPointerUp(PointerEventData eventData)
    {
        rTransform.localScale = new Vector3(normSize, normSize, normSize);
        if (PlaySound)
        {
            AudioCore.myAddress.PlaySound(AudioCore.TypeSound.Button);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        rTransform.localScale = new Vector3(minSize, minSize, minSize);
    }

}

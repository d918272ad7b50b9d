/*
 * Turns pointer events on a UI element into public delegate callbacks and recolours a set of
 * images by state. The press colour wins over the hover colour, which wins over the default
 * captured in Awake. While the game is paused, each handler returns at once unless ignorePause is
 * set, so the callbacks and the held or hovered state are skipped. A press first forwards to the
 * nearest parent BasePanel and then runs the callbacks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public class UIEventHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler {
    // Generalized method to call when events happen with this UI element
    public delegate void UIEvent();
    /// <summary>
    /// Plain delegate fields, so listeners subscribe with += and remove themselves with -=, as the
    /// panels do.
    /// </summary>
    public UIEvent OnPointerEnterEvent;
    public UIEvent OnPointerExitEvent;
    public UIEvent OnPointerDownEvent;
    public UIEvent OnPointerUpEvent;

    // Images this UI element will affect
    public ImageBehaviour[] imageBehaviours;

    /// <summary>
    /// Held and hovered are tracked separately, so releasing while still over the element falls
    /// back to the hover colour rather than the default.
    /// </summary>
    bool held = false;
    bool hovered = false;
    
    // Optionally allow the object to ignore pausing
    public bool ignorePause = false;

    void Awake() {
        // Define image's default color
        foreach (var item in imageBehaviours) {
            // Defaults are read here, so any colour set on these images before Awake runs becomes
            // the default.
            item.defaultColor = item.targetImage.color;
        }
    }

    public virtual void OnPointerDown(PointerEventData eventData) {
        if(PauseManager.IsPaused && !ignorePause)
            return;
        
        // When pressed, this should also open/foreground its parent panel
        var panel = GetComponentInParent<BasePanel>();
        
        // The null-conditional call lets the element work without a BasePanel ancestor.
        panel?.OnPointerDown(eventData);

        if(OnPointerDownEvent != null)
            OnPointerDownEvent();

        held = true;
        UpdateAllImages(hovered, held);
    }

    public virtual void OnPointerEnter(PointerEventData eventData) {
        if(PauseManager.IsPaused && !ignorePause)
            return;
            
        if(OnPointerEnterEvent != null)
            OnPointerEnterEvent();

        hovered = true;
        UpdateAllImages(hovered, held);
    }
    
    public virtual void OnPointerExit(PointerEventData eventData) {
        if(PauseManager.IsPaused && !ignorePause)
            return;
        
        if(OnPointerExitEvent != null)
            OnPointerExitEvent();

        hovered = false;
        UpdateAllImages(hovered, held);
    }
    
    public virtual void OnPointerUp(PointerEventData eventData) {
        if(PauseManager.IsPaused && !ignorePause)
            return;

        if(OnPointerUpEvent != null)
            OnPointerUpEvent();
        
        held = false;
        UpdateAllImages(hovered, held);
    }

	private void UpdateAllImages(bool hover, bool held) {
        // Example: a press while hovered shows pressColor, and after release, hovered alone shows
        // hoverColor.
        if (held) {
            foreach (var item in imageBehaviours) {
                item.targetImage.color = item.pressColor;
            }
            return;
        } 

        if (hover) {
            foreach (var item in imageBehaviours) {
                item.targetImage.color = item.hoverColor;
            }
            return;
        }

        foreach (var item in imageBehaviours) {
            item.targetImage.color = item.defaultColor;
        }
    }

    [Serializable] 
    public class ImageBehaviour {
        public Image targetImage;
        public Color hoverColor;
        public Color pressColor;

        [HideInInspector]
        public Color defaultColor;
    }
}

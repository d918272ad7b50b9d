/*
 * Makes a canvas-hosted panel draggable by its header and keeps it inside its canvas. Pressing the
 * header records the pointer's offset from the panel. While the drag lasts, Update moves the panel
 * to follow the mouse in canvas units and CheckBounds clamps it after each move; releasing the
 * header ends the drag. Presses are ignored while paused or locked; otherwise the panel reports
 * itself to PanelManager. Subclasses override the empty Init, Focus, Unfocus and Reset hooks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class BasePanel : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public string panelName = "Panel";

    public Canvas canvas;
    public UIEventHandler header;
    public TextMeshProUGUI headerText;

    [HideInInspector]
    public bool locked;

    public RectTransform parentTransform;
    private RectTransform canvasRect;
    private bool dragging;
    private Vector2 pointerOffset;
    private float finalX;
    private float finalY;

    /// <summary>
    /// Subscribes to the header's press and release events, so a panel without a header can't be
    /// dragged.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (header == null) { return; }
        header.OnPointerUpEvent += StopDrag;
        header.OnPointerDownEvent += StartDrag;
    }

    protected virtual void OnDisable()
    {
        if (header == null) { return; }
        header.OnPointerUpEvent -= StopDrag;
        header.OnPointerDownEvent -= StartDrag;
    }


    private void StartDrag()
    {
        if (PauseManager.IsPaused) { return; }
        if (locked) { return; }
        SingletonMonobehaviour<PanelManager>.Instance.PanelClicked(this);
        dragging = true;
        // The stored offset keeps the grab point under the cursor, so the panel doesn't jump to
        // the mouse when dragging starts.
        pointerOffset = GetNormalizedMousePosition() - parentTransform.anchoredPosition;
    }

    private void StopDrag()
    {
        dragging = false;
    }

    protected virtual void Start()
    {
        canvas.worldCamera = Camera.main;
        SingletonMonobehaviour<PanelManager>.Instance.AddPanel(this);
        headerText.text = panelName;
        // canvasRect must be set here before CheckBounds or GetNormalizedMousePosition run. The
        // panel starts at a random spot within the canvas size and is then clamped inside it.
        canvasRect = this.transform as RectTransform;
        parentTransform.anchoredPosition = new Vector2(Random.Range(0f, canvasRect.sizeDelta.x), Random.Range(0f, canvasRect.sizeDelta.y));
        CheckBounds();
    }

    public virtual void Show()
    {
        if (locked) { return; }
        // Only a panel that was hidden is reported to PanelManager, so calling Show on a visible
        // panel changes nothing.
        bool wasEnabled = canvas.enabled;
        canvas.enabled = true;
        if (!wasEnabled)
        {
            SingletonMonobehaviour<PanelManager>.Instance.PanelClicked(this);
        }
    }

    public virtual object InitWithBaseClue(Clue clue)
    {
        return null;
    }

    public virtual object Init(CluePanel panel, object output)
    {
        return null;
    }

    public virtual void Unfocus()
    {
    }

    public virtual void Focus()
    {
    }

    public virtual void Reset()
    {
    }

    public virtual void Lock()
    {
        locked = true;
    }

    public virtual void Unlock()
    {
        locked = false;
    }

    public void Hide()
    {
        canvas.enabled = false;
    }

    public void SetPriority(int priority)
    {
        this.canvas.sortingOrder = priority;
    }

    public int Priority => this.canvas.sortingOrder;

    protected void Update()
    {
        if (PauseManager.IsPaused) { return; }
        if (dragging)
        {
            parentTransform.anchoredPosition = GetNormalizedMousePosition() - pointerOffset;
            CheckBounds();
        }
    }

    /// <summary>
    /// Treats anchoredPosition as the panel's centre and keeps half the panel's size away from each
    /// canvas edge. Example: with canvas width 800 and panel width 200, x 750 gives 750 + 100 &gt;
    /// 800, so x becomes 700; x 40 gives 40 - 100 &lt; 0, so x becomes 100.
    /// </summary>
    public void CheckBounds()
    {
        finalX = parentTransform.anchoredPosition.x;
        finalY = parentTransform.anchoredPosition.y;
        if (parentTransform.anchoredPosition.x + parentTransform.sizeDelta.x / 2 > canvasRect.sizeDelta.x)
        {
            finalX = canvasRect.sizeDelta.x - parentTransform.sizeDelta.x / 2;
        }
        else if (parentTransform.anchoredPosition.x - parentTransform.sizeDelta.x / 2 < 0)
        {
            finalX = parentTransform.sizeDelta.x / 2;
        }
        if (parentTransform.anchoredPosition.y + parentTransform.sizeDelta.y / 2 > canvasRect.sizeDelta.y)
        {
            finalY = canvasRect.sizeDelta.y - parentTransform.sizeDelta.y / 2;
        }
        else if (parentTransform.anchoredPosition.y - parentTransform.sizeDelta.y / 2 < 0)
        {
            finalY = parentTransform.sizeDelta.y / 2;
        }
        parentTransform.anchoredPosition = new Vector2(finalX, finalY);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (PauseManager.IsPaused) { return; }
        if (locked) { return; }
        SingletonMonobehaviour<PanelManager>.Instance.PanelClicked(this);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (dragging)
        {
            dragging = false;
        }
    }

    /// <summary>
    /// Maps the mouse's pixel position to canvas units. A 1920×1080 screen with the mouse at (960,
    /// 540) and an 800×600 canvas gives (400, 300).
    /// </summary>
    protected Vector2 GetNormalizedMousePosition()
    {
        return Vector2.Scale(new Vector2(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height), canvasRect.sizeDelta);
    }
}

/*
 * Notes panel with a bulleted text field, a two-step clear and a drag handle that resizes the
 * panel vertically. Listeners are attached in OnEnable and removed in OnDisable. Update drives the
 * resize while the handle is held. It also counts down the clear confirmation, cancelling it after
 * 3 seconds.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NotesPanel : BasePanel
{
    public TMP_InputField inputField;
    public UIEventHandler resizeHandle;
    public TextMeshProUGUI clearNotesButtonText;
    public Button clearNotesButton, confirmClear;

    private void Awake()
    {
        confirmClear.gameObject.SetActive(false);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        inputField.onSubmit.AddListener(HandleOnSubmit);
        inputField.onSelect.AddListener(HandleOnSelect);
        resizeHandle.OnPointerDownEvent += HandleResizeDown;
        resizeHandle.OnPointerUpEvent += HandleResizeUp;
        clearNotesButton.onClick.AddListener(HandleClearNotes);
        confirmClear.onClick.AddListener(HandleConfirmClear);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        inputField.onSubmit.RemoveListener(HandleOnSubmit);
        inputField.onSelect.RemoveListener(HandleOnSelect);
        resizeHandle.OnPointerDownEvent -= HandleResizeDown;
        resizeHandle.OnPointerUpEvent -= HandleResizeUp;
        clearNotesButton.onClick.RemoveListener(HandleClearNotes);
        confirmClear.onClick.RemoveListener(HandleConfirmClear);
    }

    private float confirmingClearTimer;

    void HandleClearNotes()
    {
        // A running timer means a confirmation is pending, so a second press cancels it; otherwise
        // the press opens a 3 s window with the confirm button shown.
        if (confirmingClearTimer > 0)
        {
            confirmingClearTimer = 0;
            confirmClear.gameObject.SetActive(false);
            clearNotesButtonText.text = "Clear All Notes";
        }
        else
        {
            confirmingClearTimer = 3f;
            confirmClear.gameObject.SetActive(true);
            clearNotesButtonText.text = "Cancel Clear";
        }
    }

    void HandleConfirmClear()
    {
        // Clearing leaves one bullet, so the next text starts on a bulleted line.
        inputField.text = "• ";
        confirmingClearTimer = 0;
        confirmClear.gameObject.SetActive(false);
        clearNotesButtonText.text = "Clear All Notes";
    }

    private bool holdingResize;

    private void HandleResizeUp()
    {
        holdingResize = false;
        Cursor.lockState = CursorLockMode.None;
    }
    private void HandleResizeDown()
    {
        holdingResize = true;
        // The cursor is locked while dragging, so only Mouse Y movement drives the resize.
        Cursor.lockState = CursorLockMode.Locked;
    }

    protected new void Update()
    {
        base.Update();
        if (holdingResize)
        {
            var mouseMovement = Input.GetAxis("Mouse Y");
            // Moving the mouse up shrinks the height by 100 units per second per axis unit, and
            // the height is clamped to 90–450. The panel shifts, at half that rate, only when no
            // clamp applied.
            parentTransform.sizeDelta -= Vector2.up * mouseMovement * Time.deltaTime * 100;
            if (parentTransform.sizeDelta.y > 450)
            {
                parentTransform.sizeDelta = new Vector2(parentTransform.sizeDelta.x, 450);
            }
            else if (parentTransform.sizeDelta.y < 90)
            {
                parentTransform.sizeDelta = new Vector2(parentTransform.sizeDelta.x, 90);
            }
            else
            {
                parentTransform.anchoredPosition += Vector2.up * mouseMovement * Time.deltaTime * 50;
            }
        }
        if (confirmingClearTimer > 0)
        {
            confirmingClearTimer -= Time.deltaTime;
            if (confirmingClearTimer <= 0)
            {
                // Setting the timer to 1 rather than 0 makes HandleClearNotes take its cancel
                // branch, which hides the confirm button and zeroes the timer.
                confirmingClearTimer = 1f;
                HandleClearNotes();
            }
        }
    }

    public void AddTextToNotes(string text, bool replaceAll = false)
    {
        if (replaceAll)
        {
            inputField.text = "• " + text;
            return;
        }
        inputField.text += "\n• " + text;
    }

    private void HandleOnSubmit(string text)
    {
        // The inserted text is three characters, so a caret at 10 moves to 13, just after the new
        // bullet; reactivating keeps the field editable.
        inputField.text = inputField.text.Insert(inputField.caretPosition, "\n• ");
        int newIndex = inputField.caretPosition + 3;
        inputField.ActivateInputField();
        inputField.caretPosition = newIndex;
    }

    private void HandleOnSelect(string text)
    {
        PanelManager.Instance.PanelClicked(this);
    }
}

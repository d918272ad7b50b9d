// Stand-in for the Unity engine and TextMeshPro (not their code): events, UI components, the event
// system with its pointer input, scene loading and easing, with only the members src/ calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] float fill = 1f;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class RawImage : Graphic
    {
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    /// <summary>Takes the press itself, so a press on a control does not reach the panel behind it.</summary>
    public class Selectable : Behaviour, IPointerDownHandler, IPointerUpHandler
    {
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        internal virtual void OnSelect() { }
        internal virtual void OnDeselect() { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();
        /// <summary>
        /// Invokes onClick on every click it gets, unlike Unity's Button, which ignores clicks from
        /// any button but the left one and clicks while it is inactive or not interactable.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) => onClick.Invoke();
    }

    public class Slider : Selectable
    {
        public float minValue;
        public float maxValue = 1f;
        [SerializeField] float current;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get => current;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }

        public float normalizedValue
        {
            get => maxValue == minValue ? 0 : (current - minValue) / (maxValue - minValue);
            set => this.value = Mathf.Lerp(minValue, maxValue, value);
        }
    }
}

namespace TMPro
{
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class TextMeshProUGUI : Graphic
    {
        public string text = "";
    }

    public class TMP_InputField : Selectable
    {
        [SerializeField] string content = "";
        int caret;
        public UnityEvent<string> onSubmit = new UnityEvent<string>();
        public UnityEvent<string> onSelect = new UnityEvent<string>();
        public UnityEvent<string> onDeselect = new UnityEvent<string>();

        public string text
        {
            get => content;
            set { content = value ?? ""; caret = Math.Min(caret, content.Length); }
        }

        public int caretPosition { get => caret; set => caret = Math.Max(0, Math.Min(value, content.Length)); }

        /// <summary>
        /// Does nothing in this stub, unlike TextMeshPro's, which puts the field into editing so
        /// that it takes keyboard input.
        /// </summary>
        public void ActivateInputField() { }

        internal override void OnSelect()
        {
            caret = content.Length;
            onSelect.Invoke(content);
        }

        internal override void OnDeselect() => onDeselect.Invoke(content);

        internal void Erase()
        {
            if (caret == 0) return;
            content = content.Remove(--caret, 1);
        }

        internal void Type(string typed)
        {
            content = content.Insert(caret, typed);
            caret += typed.Length;
        }
    }
}

namespace UnityEngine.EventSystems
{
    using TMPro;

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

    public class PointerEventData
    {
        /// <summary>
        /// The event system passed in is ignored and the event carries no data, unlike Unity's
        /// PointerEventData, which keeps it and holds the pointer's position, button and other
        /// press details.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
    }

    /// <summary>
    /// The selection, and the input module's part: each pointer event goes to the nearest object,
    /// from the one hit upward, with an enabled handler for it; a click is a release over the object
    /// that took the press.
    /// </summary>
    public class EventSystem
    {
        /// <summary>
        /// Set from the start here even with no event system in the scene, unlike Unity, where it
        /// stays null until an EventSystem component is enabled.
        /// </summary>
        public static EventSystem current { get; internal set; } = new EventSystem();
        public GameObject currentSelectedGameObject { get; private set; }
        GameObject pressed, hovered;
        PointerEventData Data => new PointerEventData(this);

        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == currentSelectedGameObject) return;
            var old = currentSelectedGameObject;
            currentSelectedGameObject = selected;
            if (old != null) Execute<Selectable>(old, s => s.OnDeselect());
            if (selected != null) Execute<Selectable>(selected, s => s.OnSelect());
        }

        /// <summary>Only active objects under an enabled canvas can be hit.</summary>
        public static bool CanHit(GameObject go)
        {
            if (!go.activeInHierarchy) return false;
            for (var t = go.transform; t != null; t = t.parent)
            {
                var canvas = t.gameObject.GetComponent<Canvas>();
                if (canvas != null) return canvas.enabled;
            }
            return false;
        }

        public void Hover(GameObject go)
        {
            if (go == hovered) return;
            if (hovered != null) Send<IPointerExitHandler>(hovered, h => h.OnPointerExit(Data));
            hovered = go;
            Send<IPointerEnterHandler>(go, h => h.OnPointerEnter(Data));
        }

        public void Press(GameObject go)
        {
            Hover(go);
            SetSelectedGameObject(Handler<Selectable>(go));
            pressed = Send<IPointerDownHandler>(go, h => h.OnPointerDown(Data)) ?? Handler<IPointerClickHandler>(go);
        }

        public void Release()
        {
            var target = pressed;
            pressed = null;
            if (target == null) return;
            Execute<IPointerUpHandler>(target, h => h.OnPointerUp(Data));
            if (hovered != null && Handler<IPointerClickHandler>(hovered) == target)
                Execute<IPointerClickHandler>(target, h => h.OnPointerClick(Data));
        }

        TMP_InputField Field
        {
            get
            {
                var input = currentSelectedGameObject == null ? null : currentSelectedGameObject.GetComponent<TMP_InputField>();
                return input != null && input.isActiveAndEnabled ? input : null;
            }
        }

        /// <summary>Return in the selected input field submits it.</summary>
        public void Submit() { var field = Field; if (field != null) Engine.Guard(() => field.onSubmit.Invoke(field.text)); }

        /// <summary>Backspace in the selected input field erases the character before its caret.</summary>
        public void Erase() { Field?.Erase(); }

        /// <summary>Typed text goes into the selected input field at its caret.</summary>
        public bool Type(string text) { var field = Field; field?.Type(text); return field != null; }

        static GameObject Handler<T>(GameObject go)
        {
            for (var t = go?.transform; t != null; t = t.parent)
                if (t.gameObject.components.Any(c => c is T && Enabled(c))) return t.gameObject;
            return null;
        }

        static GameObject Send<T>(GameObject go, Action<T> action)
        {
            var target = Handler<T>(go);
            if (target != null) Execute(target, action);
            return target;
        }

        static void Execute<T>(GameObject go, Action<T> action)
        {
            foreach (var c in go.components.ToArray())
                if (c is T handler && Enabled(c)) Engine.Guard(() => action(handler));
        }

        static bool Enabled(Component c) => !(c is Behaviour b) || b.isActiveAndEnabled;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>The load happens at the start of the next frame, as Unity's does.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);
        /// <summary>
        /// Loads as LoadScene does and returns nothing, unlike Unity's, which returns an
        /// AsyncOperation for following the load.
        /// </summary>
        public static void LoadSceneAsync(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.ActiveScene };
    }
}

namespace UnityEngine.UIElements.Experimental
{
    public static class Easing
    {
        public static float OutQuad(float t) => t * (2 - t);

        /// <summary>Overshoots and settles on 1: a decaying sine on top of the end value.</summary>
        public static float OutElastic(float t)
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            const float period = 0.3f;
            return Mathf.Pow(2, -10 * t) * (float)Math.Sin((t - period / 4) * (2 * Math.PI) / period) + 1;
        }
    }
}

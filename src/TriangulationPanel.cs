/*
 * Runs a clue panel in which the player sets three bearings with sliders, and each slider moves a
 * marker around a rotating radar scanner in 5-degree steps. Clicking the radar while the scanner
 * lies within maxAngleDelta of any marker locks those markers, and a click that misses them all
 * clears every lock. The signal bar eases toward the share of markers that are locked. Once all
 * three are locked, the rounded slider values form a nine-digit key that is looked up in
 * inputOutputDict, which GenerateInput fills with unique random keys.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UIElements.Experimental;
using Random = UnityEngine.Random;

public class TriangulationPanel : CluePanel {
    public UIEventHandler radar;
    public Slider sliderT1;
    public Slider sliderT2;
    public Slider sliderT3;
    public TextMeshProUGUI t1Label;
    public TextMeshProUGUI t2Label;
    public TextMeshProUGUI t3Label;
    /// <summary>
    /// Half-width in degrees of the window around a marker in which the scanner counts as touching
    /// it, used for both clicks and ping effects.
    /// </summary>
    public float maxAngleDelta = 5f;
    
    public RectTransform scanner;
    public RectTransform t1Ping;
    public RectTransform t2Ping;
    public RectTransform t3Ping;
    private Image t1PingCircle;
    private Image t2PingCircle;
    private Image t3PingCircle;
    private Image t1PingStar;
    private Image t2PingStar;
    private Image t3PingStar;
    public Image outputBG;
    public Image signalStrengthFill;

    /// <summary>
    /// Share of markers locked, 0 to 1 in thirds. Update eases the signal bar toward it.
    /// </summary>
    private float fillTarget;
    private Color defaultFillColor;
    public TextMeshProUGUI outputText;
    public TextMeshProUGUI signalStrengthText;

    public Color outputGoodColor;
    public Color outputBadColor;

    public Image animatedRing;

    /// <summary>
    /// Each marker's first child holds the star image, and that child's first child holds the lock
    /// circle, so the marker hierarchy must keep this shape. Circles stay hidden until their marker
    /// is locked.
    /// </summary>
    private void Awake() {
        defaultFillColor = signalStrengthFill.color;
        outputText.text = "";
        outputBG.color = outputBadColor;
        t1Ping.eulerAngles = Vector3.zero;
        t2Ping.eulerAngles = Vector3.zero;
        t3Ping.eulerAngles = Vector3.zero;
        t1PingStar = t1Ping.GetChild(0).GetComponent<Image>();
        t2PingStar = t2Ping.GetChild(0).GetComponent<Image>();
        t3PingStar = t3Ping.GetChild(0).GetComponent<Image>();
        t1PingCircle = t1Ping.GetChild(0).GetChild(0).GetComponent<Image>();
        t2PingCircle = t2Ping.GetChild(0).GetChild(0).GetComponent<Image>();
        t3PingCircle = t3Ping.GetChild(0).GetChild(0).GetComponent<Image>();
        t1PingCircle.enabled = false;
        t2PingCircle.enabled = false;
        t3PingCircle.enabled = false;
        
        StartCoroutine(AnimatedRing());
    }

    /// <summary>
    /// Loops forever. Each pass scales the ring from 0 to 1 with an ease-out while fading it to
    /// transparent, and because timer grows by half of deltaTime a pass lasts about two seconds.
    /// </summary>
    private IEnumerator AnimatedRing() {
        var clearWhite = new Color(0.7f, 0.8f, 1f, 0f);
        var startColor = new Color(0.7f, 0.8f, 1f);
        while (true) {
            float timer = 0f;
            while (timer < 1f) {
                timer += Time.deltaTime / 2f;
                animatedRing.transform.localScale = Vector3.one * Mathf.Lerp(0f, 1f, Easing.OutQuad(timer));
                animatedRing.color = Color.Lerp(startColor, clearWhite, timer);
                yield return null;
            }
        }
    }
    
    /// <summary>
    /// Handlers are added here and removed in OnDisable, so re-enabling the panel never leaves
    /// duplicate subscriptions.
    /// </summary>
    protected override void OnEnable() {
        base.OnEnable();
        radar.OnPointerDownEvent += HandleRadarDown;
        sliderT1.onValueChanged.AddListener(HandleT1Change);
        sliderT2.onValueChanged.AddListener(HandleT2Change);
        sliderT3.onValueChanged.AddListener(HandleT3Change);
    }

    /// <summary>
    /// Lock flags for the three markers. A radar click sets them; that marker's slider, a missed
    /// click or Reset clears them.
    /// </summary>
    private bool t1;
    private bool t2;
    private bool t3;

    protected override void OnDisable() {
        base.OnDisable();
        radar.OnPointerDownEvent -= HandleRadarDown;
        sliderT1.onValueChanged.RemoveListener(HandleT1Change);
        sliderT2.onValueChanged.RemoveListener(HandleT2Change);
        sliderT3.onValueChanged.RemoveListener(HandleT3Change);
    }

    /// <summary>
    /// When the integer part is a multiple of 5 the value is truncated, so 5.9 gives 5. Otherwise
    /// the remainder decides: 7.6 gives 10 and 7.4 gives 5. An exact 12.5 gives 10, because only
    /// remainders above 2.5 round up.
    /// </summary>
    private int RoundToNearest5(float arg) {
        if ((int) arg % 5 == 0)
            return (int) arg;
        
        return arg % 5f > 2.5f ? (int) (arg + 5f - arg % 5) : (int) (arg - arg%5);
    }

    // Handle T1 Input changes
    private void HandleT1Change(float arg0) {
        // Moving this slider unlocks only T1 and clears any shown result, since the key may no
        // longer match the locked bearings.
        t1 = false;
        t1PingCircle.enabled = false;
        // Example: a slider at 44.8 rounds to 45 and shows T1 = 045°. The marker turns to that
        // angle, while its star child gets zero world rotation so it stays upright.
        t1Label.text = $"T1 = {RoundToNearest5(arg0):000}°";
        t1Ping.localEulerAngles = Vector3.forward * RoundToNearest5(arg0);
        t1Ping.GetChild(0).eulerAngles = Vector3.zero;
        outputText.text = "";
        outputBG.color = outputBadColor;
    }

    // Handle T2 Input changes
    private void HandleT2Change(float arg0) {
        // Same steps as HandleT1Change, applied to the second marker.
        t2 = false;
        t2PingCircle.enabled = false;
        t2Label.text = $"T2 = {RoundToNearest5(arg0):000}°";
        t2Ping.localEulerAngles = Vector3.forward * RoundToNearest5(arg0);
        t2Ping.GetChild(0).eulerAngles = Vector3.zero;
        outputText.text = "";
        outputBG.color = outputBadColor;
    }
    
    // Handle T3 Input changes
    private void HandleT3Change(float arg0) {
        // Same steps as HandleT1Change, applied to the third marker.
        t3 = false;
        t3PingCircle.enabled = false;
        t3Label.text = $"T3 = {RoundToNearest5(arg0):000}°";
        t3Ping.localEulerAngles = Vector3.forward * RoundToNearest5(arg0);
        t3Ping.GetChild(0).eulerAngles = Vector3.zero;
        outputText.text = "";
        outputBG.color = outputBadColor;
    }
    
    private void HandleRadarDown() {
        // DeltaAngle returns the shortest signed difference, so wrap-around is handled: a scanner
        // at 358 and a marker at 2 differ by 4, which counts as close with the default 5.
        bool t1Close = Mathf.Abs(Mathf.DeltaAngle(scanner.localEulerAngles.z, t1Ping.localEulerAngles.z)) < maxAngleDelta;
        bool t2Close = Mathf.Abs(Mathf.DeltaAngle(scanner.localEulerAngles.z, t2Ping.localEulerAngles.z)) < maxAngleDelta;
        bool t3Close = Mathf.Abs(Mathf.DeltaAngle(scanner.localEulerAngles.z, t3Ping.localEulerAngles.z)) < maxAngleDelta;
        
        // A click touching at least one marker only adds locks; existing locks are kept on this
        // branch.
        if (t1Close || t2Close || t3Close) {
            t1 |= t1Close;
            t2 |= t2Close;
            t3 |= t3Close;

            t1PingCircle.enabled = t1;
            t2PingCircle.enabled = t2;
            t3PingCircle.enabled = t3;

            int count = 0;
            if (t1) count++;
            if (t2) count++;
            if (t3) count++;

            // Example: two locked markers give a fillTarget of about 0.667.
            fillTarget = count / 3f;

            if (count == 3) {
                // The key comes from the slider values, not the marker rotations, with the same
                // three-digit padding GenerateInput uses, so bearings 45, 120 and 5 give
                // 045120005.
                var input = $"{RoundToNearest5(sliderT1.value):000}"
                            + $"{RoundToNearest5(sliderT2.value):000}"
                            + $"{RoundToNearest5(sliderT3.value):000}";

                Debug.Log("Done! " + input);

                if (inputOutputDict.ContainsKey(input)) {
                    outputBG.color = outputGoodColor;
                    Complete(input);
                }
                else {
                    // The locks stay set, so any later click touching a marker repeats this check
                    // until a slider moves.
                    outputText.text = "Triangulation failed! Bad Coordinates!";
                    outputBG.color = outputBadColor;
                }
            }
        }
        else {
            // A click that touches no marker resets all progress.
            t1 = false;
            t2 = false;
            t3 = false;

            t1PingCircle.enabled = false;
            t2PingCircle.enabled = false;
            t3PingCircle.enabled = false;

            fillTarget = 0;
            outputText.text = "";
            outputBG.color = outputBadColor;
        }
    }

    protected void Update() {
        base.Update();
        // The scanner turns 40 degrees per second of scaled time, so it stops while the game is
        // paused.
        scanner.Rotate(Vector3.forward * Time.deltaTime * 40f);
        
        // Fill stuff
        signalStrengthFill.fillAmount = Mathf.Lerp(signalStrengthFill.fillAmount, fillTarget, Time.deltaTime * 5f);
        // Shown as a whole percent, so 0.667 appears as 67%. The fill closes deltaTime times 5 of
        // its remaining gap to fillTarget each frame.
        signalStrengthText.text = signalStrengthFill.fillAmount.ToString("0%");
        // Both colours move from the default toward green or white as the bar fills.
        signalStrengthFill.color = Color.Lerp(defaultFillColor, Color.green, signalStrengthFill.fillAmount);
        signalStrengthText.color = Color.Lerp(defaultFillColor, Color.white, signalStrengthFill.fillAmount);

        // "Ping" effects
        if (Mathf.Abs(Mathf.DeltaAngle(scanner.localEulerAngles.z, t1Ping.localEulerAngles.z)) < maxAngleDelta) {
            // This runs on every frame the scanner is inside a marker's window. PingStar exits at
            // once while that star is still enlarged, which keeps animations from stacking.
            StartCoroutine(PingStar(t1PingStar));
        }
        if (Mathf.Abs(Mathf.DeltaAngle(scanner.localEulerAngles.z, t2Ping.localEulerAngles.z)) < maxAngleDelta) {
            StartCoroutine(PingStar(t2PingStar));
        }
        if (Mathf.Abs(Mathf.DeltaAngle(scanner.localEulerAngles.z, t3Ping.localEulerAngles.z)) < maxAngleDelta) {
            StartCoroutine(PingStar(t3PingStar));
        }
    }

    private IEnumerator PingStar(Image target) {
        // A scale above 1 means an earlier ping on this star is still running.
        if (target.transform.localScale.x > 1f) yield break;
        var timer = 0f;
        while (timer < 1f) {
            timer += Time.deltaTime;
            // Over roughly one second, the scale eases from about 1.5 back toward 1 while the tint
            // fades from magenta to white.
            target.transform.localScale = Vector3.one * Mathf.LerpUnclamped(1.5f, 1f, Easing.OutElastic(timer));
            target.color = Color.Lerp(Color.magenta, Color.white, timer);
            yield return null;
        }

        // The scale is set back to exactly 1 so that the guard lets the next ping start.
        target.transform.localScale = Vector3.one;
    }
    
    protected override object GenerateInput(object output, out object rawInput) {
        // Integer Random.Range excludes 72, so each bearing is a multiple of 5 from 0 to 355, on
        // the same 5-degree grid the sliders snap to.
        var x = Random.Range(0, 72) * 5;
        var y = Random.Range(0, 72) * 5;
        var z = Random.Range(0, 72) * 5;

        string[] input = {x.ToString("000"), y.ToString("000"), z.ToString("000")};
        
        // Redraws until the nine-digit key is unused, so each output gets its own key. There are
        // 72 cubed possible keys.
        while (inputOutputDict.ContainsKey(input[0] + input[1] + input[2])) {
            x = Random.Range(0, 72) * 5;
            y = Random.Range(0, 72) * 5;
            z = Random.Range(0, 72) * 5;
            input = new[] {x.ToString("000"), y.ToString("000"), z.ToString("000")};
        }

        inputOutputDict.Add(input[0] + input[1] + input[2], output);
        // rawInput carries the same concatenated key that HandleRadarDown builds and looks up.
        rawInput = input[0] + input[1] + input[2];
        
        Debug.Log(input[0] + input[1] + input[2] + " : " + output);
        
        return new[] {
            $"T1 = {input[0]}",
            $"T2 = {input[1]}",
            $"T3 = {input[2]}"
        };
    }

    /// <summary>
    /// Runs the base completion, then shows the output stored for the matched key.
    /// </summary>
    public override void Complete(object input) {
        base.Complete(input);
        outputText.text = inputOutputDict[input].ToString();
    }

    /// <summary>
    /// Returns the sliders, locks, circles, result display and signal target to their starting
    /// state.
    /// </summary>
    public override void Reset() {
        base.Reset();
        sliderT1.value = 0f;
        sliderT2.value = 0f;
        sliderT3.value = 0f;
        outputText.text = "";
        outputBG.color = outputBadColor;
        t1 = false;
        t2 = false;
        t3 = false;
        t1PingCircle.enabled = false;
        t2PingCircle.enabled = false;
        t3PingCircle.enabled = false;
        fillTarget = 0f;
    }
}

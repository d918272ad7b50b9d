/*
 * Runs a radio-tuning clue: the player drags a dial to set a whole-number frequency on a slider,
 * then holds an analyze button for about a second to test it against the frequencies registered in
 * inputOutputDict. GenerateInput registers each frequency with its clue output and returns the
 * hint text, while HandleAnalyze either completes the clue or shows filler chatter for a wrong
 * frequency. Pointer handlers only set hold flags and reset the output; Update does the per-frame
 * work of moving the slider, filling the analyze bar and animating the equalizer bars.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RadioPanel : CluePanel
{
    public Slider slider;
    public TextMeshProUGUI displayText;
    public UIEventHandler dialUI;
    public Image[] eqImgs;

    public TextMeshProUGUI outputText;
    public UIEventHandler analyzeButton;
    public Image analyzeFill;

    public Image textBG;
    public Color textBGGoodColor;
    public Color textBGBadColor;

    /// <summary>
    /// Captured in Awake so every reset can return the text background to its scene colour.
    /// </summary>
    private Color defaultTextBGColor;

    /// <summary>
    /// Noise offsets for the equalizer bars; the first also advances with dial movement, so turning
    /// the dial visibly speeds up the bars.
    /// </summary>
    private float eqNoiseTime = 0;
    private float eqNoiseTime2 = 0;

    bool holdingDial = false;
    bool holdingAnalyze = false;

    /// <summary>
    /// Captured in Awake so Reset can undo any turning of the dial.
    /// </summary>
    Quaternion startingDialRotation;

    static string[] incorrectText = new string[]
    {
        "... and in recent news, the stock market is imperceptible again! this means...",
        "... Coming soon to a video game platform near you, The Gardener and the Wild Vines will be...",
        "... it going long, he catches it...  unbelievable! What an incredible play! The Greendale Humans have scored again!",
        "... 500 individuals gathered at the burial site to mourn ...",
        "... we are witnessing the greatest technological leap known to all life, there is nothing more impressive than the-",
        "... therefore, one might be persuaded to think that what I have said is bad, and/or wrong, however, heretofore, one must ponder...",
        "... marks the 5th colony this year overrun by the tribble crisis, we are all asking what could have possibly prepared us for...",
        "... might just be the most famous being in the known galaxy...",
        "... joining us at WQVPBTRRTBPM7 FM where we bring you the...",
        "... scientists don't think the species is hostile but could be VERY passive-aggressive...",
        "... flat tire in space? Not anymore. Introducing the all new space air for your space tires...",
        "... galactic stock market crashed today when the President of Earth-..."
    };

    void Awake()
    {
        defaultTextBGColor = textBG.color;
        outputText.text = "...";
        startingDialRotation = dialUI.transform.rotation;
    }

    void HandleDialDown()
    {
        holdingDial = true;
        // Confines the cursor while dragging so mouse movement keeps reaching the dial;
        // HandleDialUp frees it.
        UnityEngine.Cursor.lockState = CursorLockMode.Confined;
        textBG.color = defaultTextBGColor;
        outputText.text = "...";
    }

    void HandleDialUp()
    {
        textBG.color = defaultTextBGColor;
        outputText.text = "...";
        holdingDial = false;
        Cursor.lockState = CursorLockMode.None;
        // Snaps to a whole number on release, because registered frequencies are whole numbers and
        // HandleAnalyze looks them up by exact value.
        slider.value = Mathf.RoundToInt(slider.value);
    }

    void HandleAnalyzeDown()
    {
        holdingAnalyze = true;
        textBG.color = defaultTextBGColor;
        outputText.text = "...";
    }

    void HandleAnalyzeUp()
    {
        holdingAnalyze = false;
        // Releasing before the bar is full discards the progress, so the button must be held
        // continuously.
        analyzeFill.fillAmount = 0;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Each subscription here is removed in OnDisable, so re-enabling the panel does not attach
        // the handlers twice.
        dialUI.OnPointerDownEvent += HandleDialDown;
        dialUI.OnPointerUpEvent += HandleDialUp;
        analyzeButton.OnPointerDownEvent += HandleAnalyzeDown;
        analyzeButton.OnPointerUpEvent += HandleAnalyzeUp;
        slider.onValueChanged.AddListener(HandleValueChanged);
        displayText.text = "0hz";
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        dialUI.OnPointerDownEvent -= HandleDialDown;
        dialUI.OnPointerUpEvent -= HandleDialUp;
        analyzeButton.OnPointerDownEvent -= HandleAnalyzeDown;
        analyzeButton.OnPointerUpEvent -= HandleAnalyzeUp;
        slider.onValueChanged.RemoveListener(HandleValueChanged);
    }

    protected void Update()
    {
        base.Update();

        if (holdingDial)
        {
            float xInput = Input.GetAxis("Mouse X");
            // Horizontal mouse speed moves the normalized slider value; for example, an input of 1
            // over a 0.02 s frame adds 0.002, and the dial image turns 180 degrees per unit of
            // input per second.
            slider.normalizedValue += (xInput * Time.deltaTime) / 10;
            dialUI.transform.Rotate(Vector3.back * xInput * Time.deltaTime * 180);
            eqNoiseTime += (xInput * Time.deltaTime * 2);
        }
        if(holdingAnalyze)
        {
            // Fill grows by elapsed time, so a full bar takes about one second of holding.
            analyzeFill.fillAmount += Time.deltaTime;
            if (analyzeFill.fillAmount >= 1)
            {
                // Clears the hold flag and fill first, so analysis runs once per full bar and not
                // again on the next frame.
                HandleAnalyzeUp();
                HandleAnalyze();
            }
        }
        eqNoiseTime += Time.deltaTime;
        eqNoiseTime2 += Time.deltaTime / 2;
        for (int i = 0; i < eqImgs.Length; i++)
        {
            // Each bar samples the noise at an offset of i*4/length, so neighbouring bars move
            // differently; the 1.5 power minus 0.3 keeps this first term low, and the second,
            // slower noise is added on top.
            eqImgs[i].fillAmount = Mathf.Pow(Mathf.PerlinNoise(eqNoiseTime + (i* 4f / eqImgs.Length), 0), 1.5f) - 0.3f;
            eqImgs[i].fillAmount += Mathf.PerlinNoise(0, eqNoiseTime2 + ((float)i / eqImgs.Length * 2f));
        }
    }

    void HandleValueChanged(float number)
    {
        displayText.text = number.ToString("0") + "hz";
    }

    void HandleAnalyze()
    {
        // Keys are boxed floats from GenerateInput, and the rounded slider value compares equal to
        // them.
        if (inputOutputDict.ContainsKey(slider.value))
        {
            textBG.color = textBGGoodColor;
            Complete(slider.value);
        }
        else
        {
            textBG.color = textBGBadColor;
            if (slider.value == 69)
            {
                outputText.text = "... nice... but wrong frequency sorry.";
            }
            else
            {
                // Seeding with the frequency makes a given wrong frequency always give the same
                // reply; saving and restoring the global state keeps other random draws
                // unaffected.
                Random.State oldState = Random.state;
                Random.InitState((int)slider.value);
                // In roughly 60% of cases no snippet is chosen and the "..." set on pressing
                // analyze stays.
                if (Random.value > 0.6f)
                {
                    outputText.text = incorrectText[Random.Range(0, incorrectText.Length)];
                }

                Random.state = oldState;
            }
        }
    }

    protected override object GenerateInput(object output, out object rawInput)
    {
        // Integer Random.Range gives 0 to 99, and the loop redraws until the frequency is not
        // already registered.
        float identifier = Random.Range(0, 100);

        while (inputOutputDict.ContainsKey(identifier))
        {
            identifier = Random.Range(0, 100);
        }
        Debug.Log("Generate input " + identifier + " : " + output);
        inputOutputDict.Add(identifier, output);
        rawInput = identifier;
        // About 40% of hints give a range: the lower end is the frequency minus 0 or 1 and the
        // upper end the frequency plus 1, since integer Random.Range excludes its maximum; for 42
        // that reads "somewhere between 41hz and 43hz" or "between 42hz and 43hz".
        return Random.value > 0.6f ? $"somewhere between {identifier - Random.Range(0,2)}hz and {identifier + Random.Range(1,2)}hz": identifier + "hz";
    }

    public override void Complete(object input)
    {
        base.Complete(input);
        // Called after base.Complete with the same key that HandleAnalyze found, so the lookup has
        // an entry.
        outputText.text = "<size=120%>... ANOMOLOUS BROADCAST FOUND: " + inputOutputDict[input].ToString();
    }

    public override void Reset()
    {
        base.Reset();
        outputText.text = "";
        textBG.color = defaultTextBGColor;
        slider.value = 0;
        dialUI.transform.rotation = startingDialRotation;
    }
}

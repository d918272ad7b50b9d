/*
 * Runs a puzzle where the player sets a row of on/off switches to a binary address and checks it.
 * GenerateInput makes a new random sequence as long as the switch row and stores it in
 * inputOutputDict with the clue output it unlocks. It returns the sequence for display, sometimes
 * with one or two digits hidden. Checking a stored sequence completes the panel and shows its
 * output; any other sequence shows a repeatable decoy message. The binary array is built in
 * OnEnable, which must run before GenerateInput.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;
using System.Text;

public class BinarySwitchesPanel : CluePanel
{
    static string[] randomInformation = new string[]
    {
        "finaldraft_final_final.docx",
        "do-not-open.zip",
        "definitely-not-explicit-photo.png",
        "kitty!.jpeg",
        "hamlet.txt",
        "trojan.exe",
        "hl2.exe",
        "FOLDER: Program Files",
        "system32",
        "minecraft.exe",
        "gardener_and_wild_vines.exe",
        "cmd.exe",
        "DasKapital.pdf",
        "Skyrim (Remastered Ultra Edition 4D Experience)"
    };

    public TextMeshProUGUI outputText;
    public Sprite offSprite, onSprite;

    [Serializable]
    protected struct BinarySwitchButton
    {
        public UIEventHandler eventHandler;
        public Image switchGraphic;
    }

    [SerializeField]
    protected BinarySwitchButton[] switches;
    protected int[] binary;
    public Button checkButton;
    public RawImage[] scrollingBinary;
    private float binaryChangeTimer = 0f;
    private Color defaultSwitchColor;


    protected override void OnEnable()
    {
        base.OnEnable();
        binary = new int[switches.Length];
        for (int i = 0; i < switches.Length; i++)
        {
            // A per-iteration copy is needed because the lambda captures the variable; capturing i
            // would leave every switch calling FlipSwitch with switches.Length.
            int index = i;
            // Plain assignment replaces any handler already on the event, and OnDisable clears it
            // with null.
            switches[index].eventHandler.OnPointerUpEvent = () => FlipSwitch(index);
            binary[index] = 0;
            switches[index].switchGraphic.sprite = binary[index] == 0 ? offSprite : onSprite;
        }
        // The first switch's tint is read as the off colour, so at least one switch is required.
        defaultSwitchColor = switches[0].switchGraphic.color;
        checkButton.onClick.AddListener(HandleCheckSequence);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        for (int i = 0; i < switches.Length; i++)
        {
            switches[i].eventHandler.OnPointerUpEvent = null;
        }
        checkButton.onClick.RemoveListener(HandleCheckSequence);
    }

    void FlipSwitch(int index)
    {
        binary[index] = binary[index] == 0 ? 1 : 0;
        switches[index].switchGraphic.sprite = binary[index] == 0 ? offSprite : onSprite;
        switches[index].switchGraphic.color = binary[index] == 0 ? defaultSwitchColor : Color.white;
    }

    void HandleCheckSequence()
    {
        string currentSequence = GetCurrentSequence();
        Debug.Log("Current sequence is " + currentSequence);
        if (inputOutputDict.ContainsKey(currentSequence))
        {
            Complete(currentSequence);
        }
        else
        {
            // Seeds the shared Unity generator from the sequence hash plus the run number, so
            // repeated checks of one wrong sequence in a run give the same answer. The saved state
            // is restored afterwards so other random draws aren't disturbed.
            UnityEngine.Random.State previousState = UnityEngine.Random.state;
            UnityEngine.Random.InitState(currentSequence.GetHashCode() + SingletonMonobehaviour<LevelManager>.Instance.CurrentRun);
            if (UnityEngine.Random.value > 0.5f)
            {
                outputText.text = "No file found at address!";
            }
            else
            {
                outputText.text = "Irrelevant File Found: " + randomInformation[UnityEngine.Random.Range(0, randomInformation.Length)];
            }
            UnityEngine.Random.state = previousState;
        }
    }

    protected void Update()
    {
        // BasePanel.Update is not virtual, so this method hides it and must call it to keep
        // dragging working.
        base.Update();
        binaryChangeTimer -= Time.deltaTime;
        if (binaryChangeTimer <= 0)
        {
            // Every 0.1 to 0.5 seconds, each binary strip jumps to a random horizontal texture
            // offset between -1 and 1.
            binaryChangeTimer = UnityEngine.Random.Range(0.1f, 0.5f);
            foreach (var r in scrollingBinary)
            {
                Rect uvRect = r.uvRect;
                uvRect.x = UnityEngine.Random.Range(-1f, 1f);
                r.uvRect = uvRect;
            }
        }
    }

    protected override object GenerateInput(object output, out object rawInput)
    {
        string sequence = GenerateSequence();
        // Redraws until the sequence is new, so each key maps to a single output.
        while (inputOutputDict.ContainsKey(sequence))
        {
            sequence = GenerateSequence();
        }
        inputOutputDict.Add(sequence, output);
        // rawInput is the unmasked sequence, which is also the dictionary key the player must
        // enter.
        rawInput = sequence;
        Debug.Log($"generated {sequence} : {output}");
        string finalSequence = sequence;
        // Masks one random digit with a 0.4 chance, and a second with 0.4 × 0.2 = 0.08 overall;
        // both picks can land on the same digit. Example: 0110 might display as 0?10.
        if (UnityEngine.Random.value > 0.6f)
        {
            StringBuilder sb = new StringBuilder(finalSequence);
            int index = UnityEngine.Random.Range(0, finalSequence.Length);
            sb[index] = '?';
            finalSequence = sb.ToString();
            if (UnityEngine.Random.value > 0.8f)
            {
                StringBuilder sb2 = new StringBuilder(finalSequence);
                index = UnityEngine.Random.Range(0, finalSequence.Length);
                sb2[index] = '?';
                finalSequence = sb2.ToString();
            }
        }
        // The mspace tag makes TextMeshPro draw every character at the same width.
        return "<mspace=7>" + finalSequence + "</mspace>";
    }

    public string GenerateSequence()
    {
        string s = "";
        for (int i = 0; i < binary.Length; i++)
        {
            s += UnityEngine.Random.Range(0, 2);
        }
        return s;
    }

    public override void Reset()
    {
        base.Reset();
        for (int i = 0; i < switches.Length; i++)
        {
            binary[i] = 0;
            switches[i].switchGraphic.sprite = binary[i] == 0 ? offSprite : onSprite;
            switches[i].switchGraphic.color = binary[i] == 0 ? defaultSwitchColor : Color.white;
        }
        outputText.text = "";
    }

    public string GetCurrentSequence()
    {
        string s = "";
        for (int i = 0; i < binary.Length; i++)
        {
            s += binary[i].ToString();
        }
        return s;
    }

    public override void Complete(object input)
    {
        base.Complete(input);
        outputText.text = "RELEVANT INFORMATION FOUND: " + inputOutputDict[input];
    }
}

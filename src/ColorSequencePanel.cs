/*
 * Colour-code puzzle. Each press of a colour button adds a swatch to a sequence and appends that
 * colour's character to a string. Update cycles the swatches through one preview image. When the
 * string equals a generated key, the panel completes and shows the stored output. GenerateInput
 * creates unique random keys of 3 to 7 characters and records each with its output in the shared
 * input dictionary. The clear button and Reset both drop the sequence.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ColorSequencePanel : CluePanel
{
    [Header("Color Sequence Specific Fields")]
    public Button resetButton;

    [Serializable]
    struct ColorButton
    {
        public UIEventHandler eventHandler;
        public char colorChar;
        public Color color;
    }

    [SerializeField] private ColorButton[] colorButtons;
    public Image sequenceImage;
    public Transform sequenceParent;
    public Image sequencePrefab;
    public TextMeshProUGUI outputText;
    private List<Image> currentSequence;

    private string currentSequenceString;

    private void Awake()
    {
        // The prefab doubles as the first swatch, so it stays hidden until a sequence starts.
        sequencePrefab.gameObject.SetActive(false);
        sequenceImage.color = Color.clear;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        for (int i = 0; i < colorButtons.Length; i++)
        {
            int index = i;
            // Copying i into index gives each lambda its own button index; capturing the loop
            // variable directly would leave every handler with the final value.
            colorButtons[i].eventHandler.OnPointerUpEvent = () => AddColorToSequence(index);
        }
        resetButton.onClick.AddListener(HandleClear);
    }

    public override void Reset()
    {
        base.Reset();
        if (currentSequence == null) return;
        // The first entry is the prefab itself, which is hidden rather than destroyed so later
        // sequences can reuse it.
        for (int i = 0; i < currentSequence.Count; i++) if (currentSequence[i] != sequencePrefab) Destroy(currentSequence[i].gameObject);
        sequencePrefab.gameObject.SetActive(false);
        sequenceImage.color = Color.clear;
        currentSequence = null;
        currentSequenceString = null;
        outputText.text = "";
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        for (int i = 0; i < colorButtons.Length; i++)
        {
            colorButtons[i].eventHandler.OnPointerUpEvent = null;
        }
        resetButton.onClick.RemoveListener(HandleClear);
    }

    void HandleClear()
    {
        // Brings the panel forward even when there is nothing to clear.
        PanelManager.Instance.PanelClicked(this);
        if (currentSequence == null) return;
        for (int i = 0; i < currentSequence.Count; i++) if (currentSequence[i] != sequencePrefab) Destroy(currentSequence[i].gameObject);
        sequencePrefab.gameObject.SetActive(false);
        sequenceImage.color = Color.clear;
        currentSequence = null;
        currentSequenceString = null;
        outputText.text = "";
    }

    protected new void Update()
    {
        base.Update();
        if (currentSequence != null)
        {
            // The timer runs at 5 units per second, so each swatch shows for 0.2 s. With 3
            // swatches a timer of 2.9 shows index 2, and reaching 3 wraps it to 0.
            sequenceTimer += Time.deltaTime * 5;
            if (sequenceTimer >= currentSequence.Count) sequenceTimer = 0;
            var color = currentSequence[Mathf.FloorToInt(sequenceTimer)].color;
            sequenceImage.color = color;
        }
    }

    private float sequenceTimer;

    static string[] randomWords = new string[] { "the", "quick", "brown", "fox", "jumped", "over", "the", "lazy", "dog", "do", "androids", "dream", "of", "cyborg", "sheep", "you", "might", "not", "like", "it", "this", "is", "peak", "human", "alien", "form", "TwinCop", "Gardener", "vines", "dead", "help", "space", "beep", "boop", "why", "can", "stop", "tired", "GameJam", "unexpected", "create", "anxiety", "finite", "reflections", "hamster", "empty", "void", "lunch", "unsolicited", "broken", "shell", "love", "if", "smelly", "*Wilhelm scream*", "Containment", "leave", "save", "too big", "too small", "too medium", "hello", "green", "fish dude", "singularity", "spaceship" };

    void AddColorToSequence(int index)

    {
        // The first press reuses the prefab as swatch one and is not checked for a match; no key
        // can end there, because generated keys have at least 3 colours.
        if (currentSequence == null)
        {
            currentSequence = new List<Image>();
            sequencePrefab.gameObject.SetActive(true);
            sequencePrefab.color = colorButtons[index].color;
            currentSequence.Add(sequencePrefab);
            currentSequenceString = colorButtons[index].colorChar.ToString();
        }
        else
        {
            // Once 9 swatches exist, further presses are ignored.
            if (currentSequence.Count > 8) return;
            var image = Instantiate(sequencePrefab, sequencePrefab.transform.parent).GetComponent<Image>();
            image.color = colorButtons[index].color;
            currentSequence.Add(image);
            currentSequenceString += colorButtons[index].colorChar.ToString();
            // Each press checks the whole string so far, so a key matches the moment its last
            // colour is added, and a matching press adds no filler word.
            if (inputOutputDict.ContainsKey(currentSequenceString))
            {
                Complete(currentSequenceString);
                return;
            }
        }
        // Presses that do not match append a random filler word to the output text.
        outputText.text += randomWords[UnityEngine.Random.Range(0, randomWords.Length)] + " ";
    }

    public override void Complete(object input)
    {
        base.Complete(input);
        outputText.text = inputOutputDict[input].ToString();
    }

    protected override object GenerateInput(object output, out object rawInput)
    {
        var sequence = GenerateSequence();
        while (inputOutputDict.ContainsKey(sequence)) sequence = GenerateSequence();
        inputOutputDict.Add(sequence, output);
        rawInput = sequence;

        Debug.Log($"generated {sequence} : {output}");

        return "sequence: " + sequence;
    }

    string GenerateSequence()
    {
        // Random.Range with ints excludes the upper bound, so lengths run from 3 to 7.
        var len = UnityEngine.Random.Range(3, 8);
        var ret = "";

        for (int i = 0; i < len; i++)
        {
            ret += colorButtons[UnityEngine.Random.Range(0, colorButtons.Length)].colorChar;
        }

        return ret;
    }
}

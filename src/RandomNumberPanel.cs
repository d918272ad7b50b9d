/*
 * Runs a token clue: GenerateInput registers a three-digit token for each output and fills a pool
 * with it plus ten more random tokens, and each press of the generate button draws one token from
 * that pool. A drawn registered token completes the clue; unregistered ones count as misses, and
 * after ten misses in a row the next draw is forced onto a registered token.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RandomNumberPanel : CluePanel
{
    [SerializeField]
    public Button generateButton;

    [SerializeField]
    public TextMeshProUGUI displayText;

    [SerializeField]
    public TextMeshProUGUI outputText;

    [SerializeField]
    public Image outputBG;

    [SerializeField]
    public Color goodOutputColor;

    [SerializeField]
    public Color badOutputColor;

    /// <summary>
    /// Pool that the generate button draws from; created on the first GenerateInput call.
    /// </summary>
    List<string> allTokens;

    /// <summary>
    /// Consecutive misses; at 10 the next press is forced to match.
    /// </summary>
    int numTries = 0;

    void Awake()
    {
        displayText.text = "";
        outputText.text = "";
        outputBG.color = Color.clear;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        generateButton.onClick.AddListener(HandleGenerateButtonClicked);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        generateButton.onClick.RemoveListener(HandleGenerateButtonClicked);
    }

    public override void Reset()
    {
        base.Reset();
        displayText.text = "";
        outputText.text = "";
        outputBG.color = Color.clear;
    }

    void HandleGenerateButtonClicked()
    {
        string token = allTokens[Random.Range(0, allTokens.Count)];

        // Example: ten misses raise numTries to 10, so the eleventh press redraws until it hits a
        // registered token and always matches.
        if(numTries >= 10)
        {
            while (!inputOutputDict.ContainsKey(token))
            {
                token = allTokens[Random.Range(0, allTokens.Count)];
            }
            numTries = 0;
        }

        displayText.text = token;
        if(inputOutputDict.ContainsKey(token))
        {
            numTries = 0;
            outputBG.color = goodOutputColor;
            Complete(token);
        }
        else
        {
            outputBG.color = badOutputColor;
            outputText.text = "No Match!";
            numTries++;
        }
    }

    protected override object GenerateInput(object output, out object rawInput)
    {
        if (allTokens == null)
        {
            allTokens = new List<string>();
        }
        // Integer Random.Range(0, 9) yields digits 0 to 8, so tokens run from "000" to "888"
        // without any 9.
        string token = "" + Random.Range(0, 9) + Random.Range(0, 9) + Random.Range(0, 9);
        while (inputOutputDict.ContainsKey(token))
        {
            token = ("" + Random.Range(0, 9) + Random.Range(0, 9) + Random.Range(0, 9));
        }
        allTokens.Add(token);
        // Ten extra tokens are added to the pool, and these only avoid tokens already registered.
        for (int i = 0; i < 10; i++)
        {
            string otherToken = "" + Random.Range(0, 9) + Random.Range(0, 9) + Random.Range(0, 9);
            while (inputOutputDict.ContainsKey(otherToken))
            {
                otherToken = "" + Random.Range(0, 9) + Random.Range(0, 9) + Random.Range(0, 9);
            }
            allTokens.Add(otherToken);
        }
        Debug.Log("Generate input " + token + " : " + output);
        inputOutputDict.Add(token, output);
        rawInput = token;
        return "TOKEN " + token;
    }

    public override void Complete(object input)
    {
        base.Complete(input);
        outputText.text = "Match Found! " + inputOutputDict[input].ToString();
    }
}

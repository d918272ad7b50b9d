/*
 * Builds a distress-message ticker that the player can scroll. AddClueToTicker appends each clue
 * in colour, wrapped in dot-and-dash static and sometimes a random cry for help, with one intro
 * line before the first clue after each reset. Init shows the clue panel paired with this ticker,
 * and Update scrolls the text with the mouse wheel only while the pointer is over the ticker
 * background, clamping it to the text's own height.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class TickerPanel : BasePanel
{
    [SerializeField]
    public TextMeshProUGUI tickerText;

    [SerializeField]
    public UIEventHandler tickerBG;

    [SerializeField]
    public RectTransform tickerContainer;

    /// <summary>
    /// Set by pointer enter and exit, so wheel scrolling only affects this ticker while hovered.
    /// </summary>
    bool tickerHover;

    /// <summary>
    /// Cleared by Reset, so the first clue added after a reset gets a new intro line.
    /// </summary>
    bool tickerInitialized = false;

    static string[] introText = new string[]
    {
        "Help! We've run out of fuel and",
        "Is anyone there? We can't see which",
        "What's going on!?? I can't",
        "Help!",
        "S.O.S.",
        "Mayday can anybody",
        "This isn't looking good. We"
    };

    static string[] randomCriesForHelp = new string[]
    {
        "broken arm","concussion","twisted ankle","bumped funnybone","leaking air","sun too bright","ground too dark","temperatures rising","temperatures falling","temperatures too mild","carnivorous --- loose in corridor","imposter on board","space jam on repeat","copilot dead","dehydrated food too wet","fuel leakage","enemy spacecraft","taking fire","on fire","many dead","singularity collapsing","reality unclear","existence questionable","can't move","space laser","eclipse","radio interference","trapped in a fractal","out of foot cream","sinking rapidly","infected crewmember not covering mouth","feral space bees","stuck in space honey","between an asteroid and a hard place","planet doesn't exist","psychic paralysis","losing consciousness","wish didn't come true on shooting star","solar flare","navigation offline","thruster separated from ship","crash landed"
    };

    void Awake()
    {
        tickerText.text = "";
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        tickerBG.OnPointerEnterEvent += HandleTickerHover;
        tickerBG.OnPointerExitEvent += HandleTickerExit;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        tickerBG.OnPointerEnterEvent -= HandleTickerHover;
        tickerBG.OnPointerExitEvent -= HandleTickerExit;
    }

    void HandleTickerHover()
    {
        tickerHover = true;
    }

    void HandleTickerExit()
    {
        tickerHover = false;
    }

    protected void Update()
    {
        base.Update();
        if(tickerHover)
        {
            // Scroll speed is 200 units per second per wheel step, scaled by frame time.
            tickerText.rectTransform.anchoredPosition += Vector2.up * Input.mouseScrollDelta.y * Time.deltaTime * 200;
            if (tickerText.rectTransform.anchoredPosition.y < 0)
            {
                tickerText.rectTransform.anchoredPosition = Vector3.zero;
            }
            else if (tickerText.rectTransform.anchoredPosition.y > tickerText.rectTransform.sizeDelta.y - tickerContainer.sizeDelta.y)
            {
                tickerText.rectTransform.anchoredPosition = (Vector2.up * Mathf.Max(0, tickerText.rectTransform.sizeDelta.y - tickerContainer.sizeDelta.y));
            }
        }
    }

    public override object InitWithBaseClue(Clue clue)
    {
        base.InitWithBaseClue(clue);
        return null;
    }

    public void AddClueToTicker(string contents)
    {
        if (!tickerInitialized)
        {
            tickerText.text += introText[Random.Range(0, introText.Length)];
            tickerInitialized = true;
        }
        tickerText.text += GenerateRandomStatic();
        // In about 60% of clues a random cry and a second run of static go before the clue.
        if (Random.value > 0.4f)
        {
            tickerText.text += randomCriesForHelp[Random.Range(0, randomCriesForHelp.Length)];
            tickerText.text += GenerateRandomStatic();
        }
        // Clue text is tinted with a rich-text colour tag to stand out from the static and the
        // cries.
        string tickerElement = "<color=#fAf>";
        tickerElement += contents;
        tickerElement += "</color>";
        tickerText.text += tickerElement;
    }

    string GenerateRandomStatic()
    {
        string tickerElement = "-";
        // Integer Random.Range gives 3 to 9 dots, for example "-.....-".
        int numDots = Random.Range(3, 10);
        for (int i = 0; i < numDots; i++)
        {
            tickerElement += ".";
        }
        tickerElement += "-";
        return tickerElement;
    }

    public override object Init(CluePanel panel, object output)
    {
        base.Init(panel, output);
        // Shows the clue panel paired with this ticker when the ticker is set up.
        panel.Show();
        return null;
    }

    public override void Reset()
    {
        base.Reset();
        tickerInitialized = false;
        tickerText.text = string.Empty;
    }
}

/*
 * Runs the in-game pause screen. Escape or the public methods toggle a paused state that freezes
 * scaled time, shows the pause canvas and fills it with run statistics and a randomly assembled
 * quote. While paused, Update counts real time spent in the menu and shows it as minutes and
 * seconds. The buttons wired in Start exit through MainMenu, Restart or Quit, and each of these
 * unpauses before loading a scene or quitting.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class PauseManager : SingletonMonobehaviour<PauseManager> {
    // UI elements
	public Canvas canvas;
	public Button resumeButton;
	public Button mainMenuButton;
	public Button restartButton;
	public Button quitButton;
	public TextMeshProUGUI trackRecordText;
	public TextMeshProUGUI wastedTimeText;
	public TextMeshProUGUI inspirationText;

	/// <summary>
	/// Total unscaled seconds spent paused. Nothing here resets it, so it keeps adding up over
	/// every pause of this instance.
	/// </summary>
	private float timeWasted = 0;

    /// <summary>
    /// Not kept across scene loads, because the base Awake only calls DontDestroyOnLoad when this
    /// is true.
    /// </summary>
    protected override bool Persistent => false;
    protected override string ManagerName => "Pause Manager";
    /// <summary>
    /// Static so that other classes, such as UI event handlers, can read it. Being static it
    /// outlives scene loads, which is why each exit path calls Unpause before loading.
    /// </summary>
    public static bool IsPaused { get; private set; } = false;

	// Pausing the game
	public void Pause() {
		Time.timeScale = 0f;

        canvas.enabled = true;

		IsPaused = true;

		trackRecordText.text = "CURRENT TRACK RECORD:\n<size=75%>"
		                       + "Lives Saved:\t\t" + LevelManager.Instance.PeopleSaved + "\n"
		                       + "Missions:\t\t\t" + (LevelManager.Instance.CurrentRun - 1) + "\n" 
                               + "Penalties:\t\t\t" + (3 - PanelManager.Instance.Chances.remainingChances) + "/3\n"
                               + "</size>\nNet Worth:\n<color=#0F5>$" + PanelManager.Instance.NetWorth.Money;
		// Integer Random.Range excludes its upper bound, so each index stays in range. A format
		// with no XXX or YYY is left unchanged by that Replace.
		inspirationText.text = "Inspirational Quote: " + inspirationalFormats[Random.Range(0, inspirationalFormats.Length)]
		                                               .Replace("XXX", badThings[Random.Range(0, badThings.Length)])
		                                               .Replace("YYY", goodThings[Random.Range(0, goodThings.Length)]);
	}

	// Unpause the game
	public void Unpause() {
		Time.timeScale = 1f;

        canvas.enabled = false;

		IsPaused = false;
	}

	// Set up button call listeners
	void Start() {
        canvas.enabled = false;

		resumeButton.onClick.AddListener(() => Unpause());

		mainMenuButton.onClick.AddListener(() => MainMenu());

		restartButton.onClick.AddListener(() => Restart());

		quitButton.onClick.AddListener(() => Quit());
	}

	// Return to main menu
	public void MainMenu() {
		Unpause();

		SceneManager.LoadScene ((int)SceneIndices.MainMenu);
	}

	// Restart game
	public void Restart() {
		Unpause();

		SceneManager.LoadScene (SceneManager.GetActiveScene().buildIndex);
	}

	// Quit game
	public void Quit() {
		Unpause();

		Application.Quit ();
	}

	void Update() {
		// Check for pause input
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (IsPaused) {
				Unpause();
			} else {
				Pause();
			}
		}

		// While paused, update the displayed time wasted
		if (IsPaused) {
			// Unscaled delta is needed because Time.timeScale is 0 while paused, which makes
			// Time.deltaTime zero.
			timeWasted += Time.unscaledDeltaTime;
			float minutes = Mathf.FloorToInt(timeWasted / 60f);
			// Example: 75.5 seconds gives minutes 1 and remainder 15.5, shown as 01:15.50.
			wastedTimeText.text = minutes.ToString("00") + ":" + (timeWasted % 60f).ToString("00.00");
		}
	}

	public static string[] inspirationalFormats = new string[] {
		"The XXX got you down? Try YYY instead!",
		"Don't stress about the XXX, just remember those good times YYY!",
		"When life gives you XXX, start YYY!",
		"Dont sweat the small XXX",
		"Take 10 minutes (clock out!) and try breathing deeply, stretching, and YYY."
	};

	public static string[] badThings = new string[] {
		"singularity collapse",
		"heat death of the universe",
		"imminent danger",
		"incorporeal being breathing down your neck",
		"looming sense of doom",
		"feral space bees",
		"economy",
		"bad stuff"
	};

	public static string[] goodThings = new string[] {
		"doing your taxes",
		"petting a cat",
		"demolishing a house",
		"kicking a football",
		"surfing the internet",
		"eating less avocado toast",
		"beatboxing",
		"taking a shower",
		"buying more",
		"killing your doppleganger"
	};
}

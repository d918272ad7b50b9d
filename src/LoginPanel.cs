/*
 * Login puzzle. The player types a username and password, and if their concatenation matches a
 * generated key, the login window gives way to a secret-info window. That window shows the stored
 * output and a generated employee profile. GenerateInput makes unique credential pairs and returns
 * them as a two-string array. Select and deselect handlers track which field has focus, so Update
 * can move focus between the fields with Tab. Logout restores the login window and empties both
 * fields.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LoginPanel : CluePanel
{
    [Header("Login Window Specific Fields")]
    public TextMeshProUGUI secretInfo;
    public Button loginButton, logoutButton;
    public TMP_InputField usernameInputField, passwordInputField;

    public TextMeshProUGUI employeeName, age, species, job, home;
    public GameObject loginWindow, secretInfoWindow;

    static string[] firstNames = { "John", "Larry", "Kartik", "Kevin", "Eric", "Kelsey", "Ketaki", "Steven", "Zuko", "Ram", "Krish", "Li", "Jet", "Wen", "Alison", "Steph", "Charleston", "Jeffrey", "McKenzie", "Laura", "Vishwa", "Rami", "Lemar", "Devon", "Kyra", "Melissa", "Hamston", "Dr. Fist", "Brody", "Nick", "Zach", "Billy", "Renaldo", "Rupert", "Duncan", "James", "Harold", "Lucy", "Samantha", "Naomi", "Nicole" };
    static string[] lastNames = { "Tremblay", "Gagnon", "Hernández", "Mora", "Pérez", "Flores", "Díaz", "Smith", "Johnson", "Taylor", "Moore", "Collins", "Gruber", "Müller", "Schneider", "Peeters", "Janssens", "Maes", "Petrov", "Nikolov", "Novak", "Jensen", "Petersen", "Møller", "Kobayashi", "Sasaki", "Okada", "Kaneko", "Gyo", "Ma", "Bo", "Song", "Ahn", "Woon", "Jong", "Yoon", "Phạm", "Đặng", "Lê", "Chau", "Wong", "Tse", "Fung", "Pang" };

    static string[] speciesPrefix = { "Earthling", "Martian", "Centauri", "Epsiloni", "Sirius", "Cygni", "Aries", "Fornax", "Moon", "Mutant", "Genetically Enhanced", "Supernatural", "Quantum", "Andromeda", "Comet" };
    static string[] speciesSuffix = { "Lizard", "Human", "Fish-person", "Presence", "Exohuman", "Non-Determinant", "Angel", "Hive", "Human", "Insect", "Energy Being", "Space Slug", "Hive Mind", "Sentient Rock", "Normal Rock", "Celestial", "AI", "Clone" };

    static string[] jobPrefix = { "Death", "Singularity", "Deep Space", "Deep Water", "Gas Giant", "Cerebral", "Psychological", "Organic", "Geometry", "Science", "Astrological", "Subterranean", "Life", "Antimatter", "Quantum", "Vacuum", "Supernatural", "Extra", "Specialized", "The Best", "Mad", "Inorganic", "Secret", "Undercover", "Emotional", "Struggling", "Opportunistic", "Sketchy" };
    static string[] jobSuffix = { "Engineer", "Researcher", "Janitor", "Journalist", "Developer", "Investor", "QA Analyst", "Writer", "Manifester", "Agent", "Sampler", "Artist", "Composer", "Exterminator", "Consultant", "Designer", "Assistant", "Manager", "Brand Manager", "Specialist", "Sales Representative", "Cashier", "Electrician", "Plumber", "Painter", "Handyman", "Concierge", "Auditor", "Driver", "Statistician", "Teacher", "Professor", "Actor", "Photographer", "Doctor", "Chef", "Therapist", "Trainer", "Volunteer", "Groomer" };

    void Awake()
    {
        // The panel starts on the login window, with the info window hidden.
        loginButton.onClick.AddListener(HandleLogin);
        logoutButton.onClick.AddListener(HandleLogout);
        usernameInputField.onSelect.AddListener(HandleUsernameSelect);
        usernameInputField.onDeselect.AddListener(HandleUsernameDeselect);
        passwordInputField.onSelect.AddListener(HandlePasswordSelect);
        passwordInputField.onDeselect.AddListener(HandlePasswordDeselect);
        loginWindow.SetActive(true);
        secretInfoWindow.SetActive(false);
    }

    private bool usernameSelected, passwordSelected;

    private void HandleUsernameSelect(string arg0)
    {
        usernameSelected = true;
    }
    private void HandleUsernameDeselect(string arg0)
    {
        usernameSelected = false;
    }

    private void HandlePasswordSelect(string arg0)
    {
        passwordSelected = true;
    }
    private void HandlePasswordDeselect(string arg0)
    {
        passwordSelected = false;
    }

    void HandleLogout()
    {
        PanelManager.Instance.PanelClicked(this);
        loginWindow.SetActive(true);
        secretInfoWindow.SetActive(false);
        usernameInputField.text = "";
        passwordInputField.text = "";
    }

    protected new void Update()
    {
        base.Update();
        // Username focus is checked first and the password branch is an else, so one Tab press
        // moves focus only one way in a frame.
        if (usernameSelected)
        {
            if (Input.GetKeyDown(KeyCode.Tab))
                EventSystem.current.SetSelectedGameObject(passwordInputField.gameObject);
        }
        else if (passwordSelected && Input.GetKeyDown(KeyCode.Tab))
        {
            EventSystem.current.SetSelectedGameObject(usernameInputField.gameObject);
        }
    }

    void HandleLogin()
    {
        PanelManager.Instance.PanelClicked(this);
        // The key is the two fields joined with nothing between; e.g. user142 and pass257 give
        // user142pass257, matching how GenerateInput builds keys.
        var attempt = usernameInputField.text + passwordInputField.text;
        if (inputOutputDict.ContainsKey(attempt))
            Complete(attempt);
    }

    protected override object GenerateInput(object output, out object rawInput)
    {
        // Int Random.Range excludes 300, so numbers run 100 to 299, giving 200 × 200 possible
        // pairs; the loop redraws both until the joined key is unused.
        string[] credentials = new string[2] { $"user{Random.Range(100, 300)}", $"pass{Random.Range(100, 300)}" };
        while (inputOutputDict.ContainsKey(credentials[0] + credentials[1]))
        {
            credentials[0] = $"user{Random.Range(100, 300)}";
            credentials[1] = $"pass{Random.Range(100, 300)}";
        }
        inputOutputDict.Add(credentials[0] + credentials[1], output);
        rawInput = credentials[0] + credentials[1];
        Debug.Log($"{credentials[0]}{credentials[1]} : {output}");
        // Callers get the pair as a string array, while rawInput carries the joined form used for
        // matching and linking.
        return credentials;
    }

    public override void Complete(object input)
    {
        base.Complete(input);
        loginWindow.SetActive(false);
        secretInfoWindow.SetActive(true);
        secretInfo.text = inputOutputDict[input].ToString();
        // Saving Random.state and reseeding from the input's hash ties the name, age, species and
        // job to the credentials and the draw order below. Restoring the state afterwards leaves
        // other users of Random unaffected by this reseed.
        var state = Random.state;
        Random.InitState(input.ToString().GetHashCode());
        employeeName.text = firstNames[Random.Range(0, firstNames.Length)] + " " + lastNames[Random.Range(0, lastNames.Length)];
        // Ages run 20 to 299; reordering any of these draws changes every generated profile.
        age.text = Random.Range(20, 300).ToString();
        species.text = speciesPrefix[Random.Range(0, speciesPrefix.Length)]+ " " + speciesSuffix[Random.Range(0, speciesSuffix.Length)];
        job.text = jobPrefix[Random.Range(0, jobPrefix.Length)] + " " + jobSuffix[Random.Range(0, jobSuffix.Length)];
        // This call runs while the seeded state is still active and receives the species text as
        // its argument.
        home.text = MapPanel.PlanetSelector.GenerateRandomPlanet(species.text);
        Random.state = state;
    }
}

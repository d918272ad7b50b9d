/*
 * Drives a map panel where the user picks a planet in a star system and dials in latitude,
 * longitude and altitude by dragging the mouse. AnchorAtSystem seeds UnityEngine.Random from the
 * system name to build 3 to 7 planet buttons, and GenerateRandomPlanet uses the same seeding so
 * names match for the same index. Clicking a button runs SelectPlanet, which seeds from the planet
 * name to compose its description. Pointer down and up on the three UIEventHandlers toggle held
 * flags that Update reads each frame. Every random routine saves and restores the global Random
 * state so other code's sequence is left intact.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

namespace MapPanel
{
    public class PlanetSelector : MonoBehaviour
    {
        /// <summary>
        /// Parent under which extra planet buttons are instantiated; buttonPrefab itself serves as
        /// the first button and is never destroyed.
        /// </summary>
        public Transform buttonParent;
        public GameObject buttonPrefab;

        public GameObject container;

        public GameObject noDataText;
        public GameObject noPlanetText;

        public GameObject planetInfoContainer;

        public TextMeshProUGUI systemNameText;

        public TextMeshProUGUI planetInfoText;

        public TextMeshProUGUI latitudeText;
        public TextMeshProUGUI longitudeText;
        public TextMeshProUGUI altitudeText;

        /// <summary>
        /// Pool drawn from per button in AnchorAtSystem; it must be non-empty or the Range call has
        /// nothing to index.
        /// </summary>
        public Sprite[] planetSprites;

        [SerializeField]
        public UIEventHandler latitude;
        [SerializeField]
        public UIEventHandler longitude;
        [SerializeField]
        public UIEventHandler altitude;

        /// <summary>
        /// At most one of these is acted on per frame in Update, with longitude taking priority,
        /// then latitude, then altitude.
        /// </summary>
        private bool latitudeHeld;
        private bool longitudeHeld;
        private bool altitudeHeld;

        /// <summary>
        /// Raw continuous values; the public getters and the labels show them truncated to
        /// multiples of 10.
        /// </summary>
        private float latitudeValue;
        private float longitudeValue;
        private float altitudeValue;
        private static string[] namePrefixes = { "Mal", "Bor", "Klow", "Lash", "Breek", "Kel", "Top", "Thuk", "Mak", "Ned", "Kin", "Tit", "Quid", "Werk", "Rack", "Tooth", "Yipp", "Opm", "Pee", "Sand", "Drip", "Flip", "Grip", "Heck", "Jet", "Kill", "Mom", "Eart", "Nep", "Bro", "Lil", "Big", "San", "Holl", "Whoop" };
        private static string[] nameSuffixes = { "urg", "um", "uck", "under", "ubo", "id", "iklo", "ini", "irpa", "iam", "ando", "ablo", "acrew", "ash", "angy", "eel", "ent", "eck", "end", "elf", "ooo", "over", "okie", "oh", "owie", "er", "ation", "une", "urn", "o", "oon", "ilith", "hart", "-2", "us", "ry" };
        private static string[] weathers = { "Paradise", "Balmy", "Warm", "Hot", "Boiling", "Burning", "Cool", "Frigid", "Frozen", "Permafrosted", "Radioactive", "Inverted", "Nonexistent", "Dusty", "Toxic" };
        private static string[] abundance = { "Barren", "Sparse", "Average", "Lush" };
        private static string[] civilization = { "Uninhabited", "Colonized", "Subjugated", "Lost", "Overrun", "Dead", "Lawless", "Thriving", "Forgotten", "Fascist", "Independent", "Ancient", "Developing" };
        private static string[] planetType = { "Planet", "Moon", "Super-Asteroid", "Dyson Sphere", "Rock", "Dwarf Moon", "Dead Star", "Ice Giant", "Celestial Skull", "Flat Disc", "Flat and Hollow Disc", "Contructed Ring" };

        /// <summary>
        /// Drag speed built up from horizontal mouse movement; reset to zero on each pointer down.
        /// </summary>
        private float inputAcceleration;

        private Transform curSelectedButton;

        private string currentPlanetName;

        public string CurrentPlanet
        {
            get
            {
                return currentPlanetName;
            }
        }
        public int CurrentLatitude
        {
            get
            {
                // Subtracting the remainder truncates toward zero to a multiple of 10, e.g. 237.4
                // - 7.4 = 230.
                return (int)(latitudeValue - latitudeValue % 10);
            }
        }
        public int CurrentLongitude
        {
            get
            {
                return (int)(longitudeValue - longitudeValue % 10);
            }
        }
        public int CurrentAltitude
        {
            get
            {
                return (int)(altitudeValue - altitudeValue % 10);
            }
        }
        public string CurrentLocation
        {
            get
            {
                // Built from the label texts rather than the fields, so it carries the degree and
                // km suffixes as last displayed.
                return "<lat:" + latitudeText.text + "//long:" + longitudeText.text + "//alt:" + altitudeText.text + ">";
            }
        }


        public PlanetSelectorEvent OnPlanetSelected;
        public PlanetSelectorEvent OnPositionUpdated;

        public delegate void PlanetSelectorEvent();

        public void Focus()
        {
            latitude.enabled = true;
            longitude.enabled = true;
            altitude.enabled = true;
        }

        /// <summary>
        /// Releasing any held dial here unlocks the cursor, recentres its label and raises
        /// OnPositionUpdated, as a real pointer up would.
        /// </summary>
        public void Unfocus()
        {
            latitude.enabled = false;
            longitude.enabled = false;
            altitude.enabled = false;
            if (latitudeHeld)
                HandleLatitudeUp();
            if (longitudeHeld)
                HandleLongitudeUp();
            if (altitudeHeld)
                HandleAltitudeUp();
        }

        /// <summary>
        /// With index -1 the planet is chosen exactly as AnchorAtSystem counts buttons (3 to 7,
        /// Range's int upper bound being exclusive), so the result is the name of one of that
        /// system's buttons.
        /// </summary>
        public static string GenerateRandomPlanet(string systemName, int index = -1)
        {
            var state = UnityEngine.Random.state;

            if(index==-1)
            {
                UnityEngine.Random.InitState(systemName.GetHashCode());
                int randomPlanetCount = UnityEngine.Random.Range(3, 8);
                index = UnityEngine.Random.Range(0, randomPlanetCount);
            }
            // Adding index to the hash gives each slot its own seed, so a given system name and
            // index always yield the same prefix and suffix pair.
            UnityEngine.Random.InitState(systemName.GetHashCode() + index);
            var result = namePrefixes[UnityEngine.Random.Range(0, namePrefixes.Length)] +
                   nameSuffixes[UnityEngine.Random.Range(0, nameSuffixes.Length)];

            // Restoring the caller's state matters inside AnchorAtSystem's loop, whose sprite and
            // colour draws continue its own seeded sequence after this call.
            UnityEngine.Random.state = state;
            return result;
        }

        /// <summary>
        /// Starts in the "no data" state; longitude and latitude labels use whole-degree formatting
        /// here, while Update shows tens.
        /// </summary>
        private void Awake()
        {
            container.SetActive(false);
            this.noDataText.SetActive(true);
            this.noPlanetText.SetActive(true);
            this.planetInfoContainer.SetActive(false);

            longitudeText.text = this.longitudeValue.ToString("0") + "°";
            latitudeText.text = this.latitudeValue.ToString("0") + "°";
            altitudeText.text = (this.altitudeValue - this.altitudeValue % 10).ToString() + "km";
        }

        private void OnEnable()
        {
            latitude.OnPointerDownEvent += HandleLatitudeDown;
            latitude.OnPointerUpEvent += HandleLatitudeUp;
            longitude.OnPointerDownEvent += HandleLongitudeDown;
            longitude.OnPointerUpEvent += HandleLongitudeUp;
            altitude.OnPointerDownEvent += HandleAltitudeDown;
            altitude.OnPointerUpEvent += HandleAltitudeUp;
        }
        private void OnDisable()
        {
            latitude.OnPointerDownEvent -= HandleLatitudeDown;
            latitude.OnPointerUpEvent -= HandleLatitudeUp;
            longitude.OnPointerDownEvent -= HandleLongitudeDown;
            longitude.OnPointerUpEvent -= HandleLongitudeUp;
            altitude.OnPointerDownEvent -= HandleAltitudeDown;
            altitude.OnPointerUpEvent -= HandleAltitudeUp;
        }
        private void HandleLatitudeDown()
        {
            latitudeHeld = true;
            // Confining the cursor keeps it inside the window during a drag.
            Cursor.lockState = CursorLockMode.Confined;
            inputAcceleration = 0;
        }
        private void HandleLatitudeUp()
        {
            latitudeHeld = false;
            Cursor.lockState = CursorLockMode.None;
            // Snaps the label back from the sideways offset Update gave it while dragging.
            latitudeText.rectTransform.anchoredPosition = Vector2.zero;
            OnPositionUpdated?.Invoke();
        }
        private void HandleLongitudeDown()
        {
            longitudeHeld = true;
            Cursor.lockState = CursorLockMode.Confined;
            inputAcceleration = 0;
        }
        private void HandleLongitudeUp()
        {
            longitudeHeld = false;
            Cursor.lockState = CursorLockMode.None;
            longitudeText.rectTransform.anchoredPosition = Vector2.zero;
            OnPositionUpdated?.Invoke();
        }
        private void HandleAltitudeDown()
        {
            altitudeHeld = true;
            Cursor.lockState = CursorLockMode.Confined;
            inputAcceleration = 0;
        }
        private void HandleAltitudeUp()
        {
            altitudeHeld = false;
            Cursor.lockState = CursorLockMode.None;
            altitudeText.rectTransform.anchoredPosition = Vector2.zero;
            OnPositionUpdated?.Invoke();
        }
        private void Update()
        {
            if (longitudeHeld || latitudeHeld || altitudeHeld)
            {
                // Acceleration is never decayed while held, so the value keeps moving at the
                // current rate even once the mouse stops. E.g. at 0.6 accumulated, a 0.02 s frame
                // adds 0.6 * 0.02 * 10 = 0.12.
                float move = Input.GetAxis("Mouse X");
                inputAcceleration += move * Time.deltaTime * 30;
                if (longitudeHeld)
                {
                    longitudeValue += inputAcceleration * Time.deltaTime * 10;
                    // Longitude and latitude wrap past either end of 0 to 360, jumping straight to
                    // the opposite bound instead of carrying the overshoot.
                    if (longitudeValue > 360)
                        longitudeValue = 0;
                    if (longitudeValue < 0)
                        longitudeValue = 360;

                    longitudeText.text = (longitudeValue - longitudeValue % 10) + "°";
                    // Shifts the label by the clamped acceleration, up to 40 units either way, as
                    // visual feedback of drag speed.
                    longitudeText.rectTransform.anchoredPosition = Vector2.right * Mathf.Clamp(inputAcceleration, -40, 40);
                }
                else if (latitudeHeld)
                {
                    latitudeValue += inputAcceleration * Time.deltaTime * 10;
                    if (latitudeValue > 360)
                        latitudeValue = 0;
                    if (latitudeValue < 0)
                        latitudeValue = 360;

                    latitudeText.text = (latitudeValue - latitudeValue % 10) + "°";
                    latitudeText.rectTransform.anchoredPosition = Vector2.right * Mathf.Clamp(inputAcceleration, -40, 40);
                }
                else if (altitudeHeld)
                {
                    altitudeValue += inputAcceleration * Time.deltaTime * 10;
                    // Altitude clamps to 0 to 600 rather than wrapping.
                    if (altitudeValue > 600)
                        altitudeValue = 600;
                    if (altitudeValue < 0)
                        altitudeValue = 0;

                    altitudeText.text = (altitudeValue - altitudeValue % 10) + "km";
                    altitudeText.rectTransform.anchoredPosition = Vector2.right * Mathf.Clamp(inputAcceleration, -40, 40);
                }
            }
        }

        public void AnchorAtSystem(string systemName)
        {
            // Saved so the seeded sequence below does not disturb other users of
            // UnityEngine.Random.
            var state = UnityEngine.Random.state;

            this.noDataText.SetActive(false);
            container.SetActive(true);

            systemNameText.text = "System " + systemName;

            // get data
            UnityEngine.Random.InitState(systemName.GetHashCode());

            int randomPlanetCount = UnityEngine.Random.Range(3, 8);

            // Child 0 is the selection marker that SelectPlanet turns on; the reused prefab may
            // still show it from an earlier selection.
            buttonPrefab.transform.GetChild(0).gameObject.SetActive(false);
            // create buttons
            for (int i = 0; i < randomPlanetCount; i++)
            {
                Transform newButton = null;
                // Slot 0 reuses the prefab, so a system always has at least that button without
                // instantiating it.
                if (i == 0)
                {
                    newButton = buttonPrefab.transform;
                }
                else
                {
                    GameObject button = GameObject.Instantiate(buttonPrefab, buttonParent);
                    newButton = button.transform;
                }

                // Name text is child 1 and the planet image child 2; SelectPlanet later reads the
                // name back from child 1.
                string planetName = GenerateRandomPlanet(systemName, i);

                // setup button
                newButton.GetChild(1).GetComponent<TextMeshProUGUI>().text = planetName;
                Image planetImage = newButton.GetChild(2).GetComponent<Image>();
                // Because GenerateRandomPlanet restores this loop's state, sprite and hue depend
                // only on the system name and slot order.
                planetImage.sprite = planetSprites[UnityEngine.Random.Range(0, planetSprites.Length)];
                planetImage.color = UnityEngine.Color.HSVToRGB(UnityEngine.Random.value, 0.8f, 1f);
                // setup click receiver
                newButton.GetComponent<Button>().onClick.RemoveAllListeners();
                // Clears listeners left on the reused prefab by an earlier anchor so one click
                // does not select several planets. newButton is declared inside the loop, so each
                // delegate captures its own button.
                newButton.GetComponent<Button>().onClick.AddListener(delegate { SelectPlanet(newButton); });
            }
            UnityEngine.Random.state = state;
        }

        /// <summary>
        /// Seeding from the displayed name means the description depends only on the name:
        /// identical names in different systems get identical descriptions.
        /// </summary>
        private void SelectPlanet(Transform button)
        {
            var state = UnityEngine.Random.state;

            // de-act prev. button
            if (curSelectedButton != null)
            {
                curSelectedButton.GetChild(0).gameObject.SetActive(false);
            }

            // set cur. sels
            curSelectedButton = button;
            this.noPlanetText.SetActive(false);
            this.planetInfoContainer.SetActive(true);

            // act
            button.GetChild(0).gameObject.SetActive(true);

            // get target name
            string planetName = button.GetChild(1).GetComponent<TextMeshProUGUI>().text;
            this.currentPlanetName = planetName;
            // get data
            UnityEngine.Random.InitState(planetName.GetHashCode());

            // The draw order is civilization, weather, type, flora, then fauna; reordering these
            // draws changes every generated description.
            planetInfoText.text = "<b>" + planetName + "</b>: " + civilization[UnityEngine.Random.Range(0, civilization.Length)] + " " + weathers[UnityEngine.Random.Range(0, weathers.Length)] + " " + planetType[UnityEngine.Random.Range(0, planetType.Length)] +
                        "\n<size=80%><i> Flora: " + abundance[UnityEngine.Random.Range(0, abundance.Length)] +
                        " \\\\ Fauna: " + abundance[UnityEngine.Random.Range(0, abundance.Length)];

            // State is restored before the event fires so handlers see the caller's random
            // sequence.
            UnityEngine.Random.state = state;
            OnPlanetSelected?.Invoke();
        }

        public void UnAnchorFromSystem()
        {
            container.SetActive(false);
            this.noDataText.SetActive(true);
            this.noPlanetText.SetActive(true);
            this.planetInfoContainer.SetActive(false);

            // Destroy is deferred to the end of the frame, so childCount and indices stay stable
            // while this loop runs.
            for (int i = 0; i < buttonParent.childCount; i++)
            {
                if (buttonParent.GetChild(i).gameObject != buttonPrefab)
                {
                    Destroy(buttonParent.GetChild(i).gameObject);
                }
            }
        }

        public void Reset()
        {
            // Delegates to UnAnchorFromSystem, returning the panel to its empty state.
            UnAnchorFromSystem();
        }
    }
}

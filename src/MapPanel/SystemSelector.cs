/*
 * Runs a small ship-flying map in which on-screen buttons feed thrust and torque values into a
 * per-frame physics step inside a wrapping 180 by 140 area. Update moves and turns the ship, then
 * looks for an active system marker within 5 units and shows the anchor button only while one is
 * near. Anchoring freezes movement, hides the flight controls, hands the system name to the planet
 * selector and raises OnSystemAnchored; pressing again reverses all of that. UpdateSector seeds
 * Unity's global Random from the sector name to lay out and name the system markers, restoring the
 * previous Random state afterward.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace MapPanel
{
    public class SystemSelector : MonoBehaviour
    {
        public RectTransform playerShip;
        
        public TextMeshProUGUI sectorText;
        public TextMeshProUGUI xyText;
        public TextMeshProUGUI ztText;
        
        public Image shipThrust;
        public Image grid;
        
        public UIEventHandler accelerateButton;
        public UIEventHandler decelerateButton;
        public UIEventHandler turnLeftButton;
        public UIEventHandler turnRightButton;
        public UIEventHandler anchorButton;
        
        public float accelerationRate;
        public float turnRate = 1.0f;
        public float rotDrag = 1.0f;
        public float drag;
        public float maxSpeed = 10.0f;
        public float maxRot = 90.0f;
        
        public RectTransform[] systems;
        
        public Image positiveSpeed; 
        public Image negativeSpeed;
        
        public Image anchorRing;
        
        public PlanetSelector planetSelector;
        
        
        
        /// <summary>
        /// Velocity in anchored-position units per second, capped at maxSpeed each frame.
        /// </summary>
        private Vector2 shipVelocity;
        private Vector2 shipStartPosition;
        
        private Quaternion startRotation;
        
        /// <summary>
        /// Set by the accelerate and decelerate buttons to 1, -1 or 0 while held; torque is
        /// likewise 1 for left, -1 for right, 0 when released.
        /// </summary>
        private float acceleration;
        private float torque;
        /// <summary>
        /// Angular velocity in degrees per second around the screen axis, built up by torque and
        /// capped at maxRot.
        /// </summary>
        private float turn;
        
        private Color defaultGridColor;
        
        private bool isAnchored;
        
        /// <summary>
        /// Holds the last system the ship came within range of; it is not cleared when the ship
        /// moves away.
        /// </summary>
        private string currentSystemName;

        public string CurrentSystem => currentSystemName;

        public delegate void SystemSelectorEvent();
        public SystemSelectorEvent OnSystemAnchored;
        public SystemSelectorEvent OnSystemRemoveAnchor;
        
        
        /// <summary>
        /// Toggles only the enabled flag of the five control handlers; the anchor state and ship
        /// motion are left as they are.
        /// </summary>
        public void Focus()
        {

            accelerateButton.enabled = true;
            decelerateButton.enabled = true;
            turnLeftButton.enabled = true;
            turnRightButton.enabled = true;
            anchorButton.enabled = true;
        }
        
        public void Unfocus()
        {

            accelerateButton.enabled = false;
            decelerateButton.enabled = false;
            turnLeftButton.enabled = false;
            turnRightButton.enabled = false;
            anchorButton.enabled = false;
        }

        /// <summary>
        /// With an explicit index the name depends only on the sector name's hash plus that index,
        /// so UpdateSector and callers get the same label for the same marker. With index -1 it
        /// repeats UpdateSector's seeded draw to find which of the four slots is hidden, then picks
        /// one of the remaining slots. For example, if the draw hides slot 2, the options are 0, 1
        /// and 3, and the result is the name of a visible marker.
        /// </summary>
        public static string GenerateSystemName(string sectorName, int index = -1)
        {
            var curState = Random.state;
            if (index == -1)
            {
                var indexOptions = new List<int>(new [] {0, 1, 2, 3});
                Random.InitState(sectorName.GetHashCode());


                var x = -1;
                           
                if (Random.value > .2f)
                {
                    x = Random.Range(0, 4);
                }

                if (x != -1)
                {
                    // When no slot is hidden, x stays -1 and all four options remain.
                    indexOptions.Remove(x);
                }

                index = indexOptions[Random.Range(0, indexOptions.Count)];
            }
            
            // Reseeding here, after the index choice, makes the digits depend only on sector and
            // index, matching the names UpdateSector writes.
            Random.InitState(sectorName.GetHashCode() + index);
                        
            var name = "S-";
            
            // Produces "S-" followed by two groups of three digits, each digit from 0 to 8,
            // separated by a dash.
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    name += Random.Range(0, 9);
                }

                if (i == 0)
                {
                    name += "-";
                }
                
            }

            // Puts back the caller's Random sequence, so generating a name does not disturb other
            // random draws.
            Random.state = curState;
            return name;
        }
        
        private void Awake()
        {
            // Magenta marks the unanchored state; HandleAnchor switches this default between green
            // and magenta.
            anchorButton.imageBehaviours[0].defaultColor = Color.magenta;
            anchorButton.imageBehaviours[0].targetImage.color = Color.magenta;
            
            // Captured once so unanchoring and Reset can restore the original grid colour and the
            // ship's starting pose.
            defaultGridColor = grid.color;
            
            anchorRing.enabled = false;
            
            shipStartPosition = playerShip.anchoredPosition;
            startRotation = playerShip.rotation;
            
        }

        private void OnEnable()
        {
            shipThrust.enabled = false;
            
            accelerateButton.OnPointerDownEvent += HandleAccelerateDown;
            accelerateButton.OnPointerUpEvent += HandleAccelerateUp;
            
            decelerateButton.OnPointerDownEvent += HandleDecelerateDown;
            decelerateButton.OnPointerUpEvent += HandleDecelerateUp;

            turnLeftButton.OnPointerDownEvent += HandleTurnLeftDown;
            turnLeftButton.OnPointerUpEvent += HandleTurnLeftUp;

            turnRightButton.OnPointerDownEvent += HandleTurnRightDown;
            turnRightButton.OnPointerUpEvent += HandleTurnRightUp;

            // Anchoring reacts to pointer down only, with no matching up handler, so each press
            // toggles the anchor once.
            anchorButton.OnPointerDownEvent += HandleAnchor;
        }

        private void OnDisable()
        {
            accelerateButton.OnPointerDownEvent -= HandleAccelerateDown;
            accelerateButton.OnPointerUpEvent -= HandleAccelerateUp;

            decelerateButton.OnPointerDownEvent -= HandleDecelerateDown;
            decelerateButton.OnPointerUpEvent -= HandleDecelerateUp;

            turnLeftButton.OnPointerDownEvent -= HandleTurnLeftDown;
            turnLeftButton.OnPointerUpEvent -= HandleTurnLeftUp;

            turnRightButton.OnPointerDownEvent -= HandleTurnRightDown;
            turnRightButton.OnPointerUpEvent -= HandleTurnRightUp;
            
            anchorButton.OnPointerDownEvent -= HandleAnchor;
        }

        /// <summary>
        /// Toggle shared by the anchor button, UpdateSector and Reset; the latter two call it only
        /// while anchored, which drops the anchor and notifies the planet selector and listeners.
        /// </summary>
        void HandleAnchor()
        {
            isAnchored = !isAnchored;
            
            if (isAnchored)
            {
                // Velocity and turn are zeroed so the ship does not drift once the anchor is
                // released.
                shipVelocity = Vector2.zero;
                turn = 0;

                accelerateButton.gameObject.SetActive(false);
                decelerateButton.gameObject.SetActive(false);
                turnLeftButton.gameObject.SetActive(false);
                turnRightButton.gameObject.SetActive(false);
                // Hides the parent of the speed gauge, which takes the negative gauge with it.
                positiveSpeed.transform.parent.gameObject.SetActive(false);

                anchorButton.imageBehaviours[0].defaultColor = Color.green;
                grid.color = Color.green;
                anchorRing.enabled = true;
                
                // The planet selector is told before OnSystemAnchored fires, so listeners see the
                // new anchor state.
                planetSelector.AnchorAtSystem(currentSystemName);

                OnSystemAnchored?.Invoke();
                
                return;
            }

            accelerateButton.gameObject.SetActive(true);
            decelerateButton.gameObject.SetActive(true);
            turnLeftButton.gameObject.SetActive(true);
            turnRightButton.gameObject.SetActive(true);
            positiveSpeed.transform.parent.gameObject.SetActive(true);

            anchorButton.imageBehaviours[0].defaultColor = Color.magenta;
            grid.color = defaultGridColor;
            anchorRing.enabled = false;
            
            planetSelector.UnAnchorFromSystem();
            OnSystemRemoveAnchor?.Invoke();
        }

        void HandleAccelerateDown()
        {
            shipThrust.enabled = true;
            // Whichever of accelerate or decelerate was pressed last decides which gauge Update
            // fills; both show the same speed magnitude.
            negativeSpeed.enabled = false;
            positiveSpeed.enabled = true;

            acceleration = 1.0f;
        }

        void HandleAccelerateUp()
        {
            shipThrust.enabled = false;
            acceleration = 0f;
        }

        void HandleDecelerateDown()
        {
            negativeSpeed.enabled = true;
            positiveSpeed.enabled = false;
            acceleration = -1.0f;
        }

        void HandleDecelerateUp()
        {
            acceleration = 0.0f;
        }
        
        void HandleTurnLeftDown()
        {
            torque = 1.0f;
        }
        
        void HandleTurnLeftUp()
        {
            torque = 0f;
        }
        
        void HandleTurnRightDown()
        {
            torque = -1.0f;
        }
        
        void HandleTurnRightUp()
        {
            torque = 0f;
        }

        private void Update()
        {
            // While anchored the ship is frozen and only the ring spins, at 20 degrees per second.
            if (isAnchored)
            {
                anchorRing.transform.Rotate(Vector3.forward * 20 * Time.deltaTime);
                return;
            }
            
            // With no thrust, speed falls linearly at drag units per second until it reaches zero;
            // with thrust, speed grows along the ship's facing, so reversing thrust brakes and
            // then moves the ship backward.
            if (acceleration == 0)
            {
                shipVelocity =
                    Vector2.MoveTowards(shipVelocity, Vector2.zero, Time.deltaTime * drag);
            }
            else
            {
                shipVelocity +=
                    (Vector2) playerShip.up * acceleration * Time.deltaTime * accelerationRate;
            }

            if (shipVelocity.magnitude > maxSpeed)
            {
                shipVelocity = shipVelocity.normalized * maxSpeed;
            }

            playerShip.anchoredPosition += shipVelocity * Time.deltaTime;
            
            if (positiveSpeed.enabled)
            {
                // Gauge fill is the fraction of top speed, from 0 to 1 because of the clamp above;
                // for example, a speed of 5 with maxSpeed 10 gives 0.5.
                positiveSpeed.fillAmount = shipVelocity.magnitude / maxSpeed;
            }
            else
            {
                negativeSpeed.fillAmount = shipVelocity.magnitude / maxSpeed;
            }

            // Crossing an edge wraps the ship to one unit inside the opposite edge, so the next
            // frame does not wrap it straight back.
            if (playerShip.anchoredPosition.x > 90)
            {
                playerShip.anchoredPosition = new Vector2(-89, playerShip.anchoredPosition.y);
            }

            if (playerShip.anchoredPosition.x < -90)
            {
                playerShip.anchoredPosition = new Vector2(89, playerShip.anchoredPosition.y);
            }

            if (playerShip.anchoredPosition.y > 70)
            {
                playerShip.anchoredPosition = new Vector2(playerShip.anchoredPosition.x, -69);
            }
            
            if (playerShip.anchoredPosition.y < -70)
            {
                playerShip.anchoredPosition = new Vector2(playerShip.anchoredPosition.x, 69);
            }

            xyText.text = "X: " + playerShip.anchoredPosition.x.ToString("0.0") + "\nY: " +
                         playerShip.anchoredPosition.y.ToString("0.0");

            if (torque == 0)
            {
                turn =
                    Mathf.MoveTowards(turn, 0, rotDrag * Time.deltaTime);
            }
            else
            {
                turn +=
                    torque * Time.deltaTime * turnRate;
            }

            if (Mathf.Abs(turn) > maxRot)
            {
                turn = maxRot * Mathf.Sign(turn);
            }

            // Turn is a rate, so it is scaled by deltaTime here; a turn of 90 rotates the ship 90
            // degrees per second.
            playerShip.Rotate(Vector3.forward * turn * Time.deltaTime);

            if (!isAnchored)
            {
                var found = false;
            
                for (int i = 0; i < systems.Length; i++)
                {
                    // Only markers left active by UpdateSector count, and the first within 5 units
                    // wins; child index 1 of each marker holds its name label.
                    if (systems[i].gameObject.activeInHierarchy && Vector2.Distance(playerShip.anchoredPosition,
                            systems[i].anchoredPosition) < 5)
                    {
                        found = true;
                        currentSystemName = systems[i].GetChild(1).GetComponent<TextMeshProUGUI>().text;
                        break;
                    }
                }

                // The anchor button is shown only while a system is in range, so anchoring always
                // uses the system just found.
                anchorButton.gameObject.SetActive(found);
            }
        }

        /// <summary>
        /// Drops any current anchor first, because the markers about to move would leave the ship
        /// anchored to a system that no longer matches the layout.
        /// </summary>
        public void UpdateSector(string sectorName)
        {
            var curState = Random.state;
            if (isAnchored)
            {
                HandleAnchor();
            }
            
            // The same seed and draw order as GenerateSystemName with index -1, so both agree on
            // which slot, if any, is hidden; a draw of 0.2 or less hides none.
            Random.InitState(sectorName.GetHashCode());
            
            var index = -1;
           
            if (Random.value > .2f)
            {
                index = Random.Range(0, 4);
            }

            sectorText.text = "Sector " + sectorName;
            
            // Z and T are drawn after the hide check and before marker placement, so changing this
            // order would change every sector's layout and readout.
            ztText.text = "Z: " + Random.Range(-100, 100) + "\nT: " + Random.Range(100, 900);
            

            for (int i = 0; i < systems.Length; i++)
            {
                if (i == index)
                {
                    systems[i].gameObject.SetActive(false);
                    continue;
                }
                
                systems[i].gameObject.SetActive(true);
                
                // Slots form a 2 by 2 grid at one third and two thirds of each axis; for example,
                // i = 3 gives x = 30 and y of about 23.3, before a random offset of up to 20
                // units.
                var x = Mathf.Lerp(-90, 90, (i % 2 + 1f)/3);
                var y = Mathf.Lerp(-70, 70, (i / 2 + 1f)/3);
                
                systems[i].anchoredPosition = new Vector2(x, y);
                systems[i].anchoredPosition += Random.insideUnitCircle * 20;

                var systemName = GenerateSystemName(sectorName, i);
                
                systems[i].GetChild(1).GetComponent<TextMeshProUGUI>().text = systemName;
            }

            Random.state = curState;
        }

        /// <summary>
        /// Goes through HandleAnchor so a held anchor is released with its notifications, then
        /// restores the pose saved in Awake and stops all motion.
        /// </summary>
        public void Reset()
        {
            if (isAnchored)
            {
                HandleAnchor();
            }
            
            playerShip.anchoredPosition = shipStartPosition;
            playerShip.rotation = startRotation;
            turn = 0;
            shipVelocity = Vector2.zero;
        }
    }
}

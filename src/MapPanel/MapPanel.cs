/*
 * Connects the sector, system and planet selectors to a single dispatch button, and keeps the
 * button's label and a ready flag in step with them. The system selector's anchor and unanchor
 * events clear the flag and show an error label. The planet selector's selection and position
 * events set the flag and write the full destination into the label. Clicking the button while
 * ready raises the static OnDispatch event with the current names and location. Focus, Unfocus and
 * Reset pass through to the base panel first, then to each selector.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MapPanel
{
    public class MapPanel : BasePanel
    {
        /// <summary>
        /// Destination snapshot given to OnDispatch listeners; location comes from
        /// planetSelector.CurrentLocation, not from the latitude, longitude and altitude shown on
        /// the button.
        /// </summary>
        public struct DispatchData
        {
            public string sectorName;
            public string systemName;
            public string planetName;
            public string location;
        }

        public Button dispatchButton;
        public TextMeshProUGUI dispatchButtonText;

        public SectorSelector sectorSelector;
        public SystemSelector systemSelector;
        public PlanetSelector planetSelector;

        public delegate void MapEvent(DispatchData data);

        /// <summary>
        /// Static, so one subscription receives dispatches from every MapPanel instance, and
        /// listeners stay attached after a panel is destroyed unless they unsubscribe.
        /// </summary>
        public static MapEvent OnDispatch;

        /// <summary>
        /// Becomes true only after the planet selector reports a selection or position update;
        /// anchoring to a system or dropping the anchor clears it, so a planet must be chosen again
        /// after each new anchor.
        /// </summary>
        private bool readyToDispatch;

        private void Awake()
        {
            // Added once in Awake rather than in OnEnable, so disabling and re-enabling the panel
            // does not stack duplicate click handlers.
            dispatchButton.onClick.AddListener(HandleDispatch);
            dispatchButtonText.text = "ERROR: Not anchored at any system!";
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            
            // Paired with the removals in OnDisable so a disabled panel ignores selector events.
            systemSelector.OnSystemAnchored += HandleSystemAnchored;
            systemSelector.OnSystemRemoveAnchor += HandleSystemRemoveAnchor;
            planetSelector.OnPlanetSelected += UpdateDispatchData;
            planetSelector.OnPositionUpdated += UpdateDispatchData;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            
            systemSelector.OnSystemAnchored -= HandleSystemAnchored;
            systemSelector.OnSystemRemoveAnchor -= HandleSystemRemoveAnchor;
            planetSelector.OnPlanetSelected -= UpdateDispatchData;
            planetSelector.OnPositionUpdated -= UpdateDispatchData;
        }

        /// <summary>
        /// Serves both planet events, so moving the position on the same planet also rebuilds the
        /// label; the first line is shrunk to 70% and the fields are joined with " // ", ending
        /// with degrees and km units.
        /// </summary>
        void UpdateDispatchData()
        {
            readyToDispatch = true;

            dispatchButtonText.text = "<size=70%>Dispatch Rescue Unit To</size>\n" +
                                      sectorSelector.CurrentSector + " // " +
                                      systemSelector.CurrentSystem + " // " +
                                      planetSelector.CurrentPlanet + " // " + 
                                      planetSelector.CurrentLatitude + "° // " +
                                      planetSelector.CurrentLongitude + "° // " +
                                      planetSelector.CurrentAltitude + "km";
        }
        
        void HandleSystemRemoveAnchor()
        {
            readyToDispatch = false;
            
            dispatchButtonText.text = "ERROR: Not anchored at any system!";
        }
        
        void HandleSystemAnchored()
        {
            readyToDispatch = false;

            dispatchButtonText.text = "ERROR: No planet selected!";
        }

        public override void Unfocus()
        {
            base.Unfocus();
            sectorSelector.Unfocus();
            systemSelector.Unfocus();
            planetSelector.Unfocus();
        }

        public override void Focus()
        {
            base.Focus();
            sectorSelector.Focus();
            systemSelector.Focus();
            planetSelector.Focus();
        }

        void HandleDispatch()
        {
            // Clicks before a planet is chosen do nothing, while the button keeps showing the
            // error label.
            if (!readyToDispatch)
            {
                return;
            }

            var data = new DispatchData
            {
                sectorName = sectorSelector.CurrentSector,
                systemName = systemSelector.CurrentSystem,
                planetName = planetSelector.CurrentPlanet,
                location = planetSelector.CurrentLocation
            };

            OnDispatch?.Invoke(data);
        }

        public override void Reset()
        {
            base.Reset();
            sectorSelector.Reset();
            systemSelector.Reset();
            planetSelector.Reset();
        }
    }
}

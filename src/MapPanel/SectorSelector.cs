using TMPro;
using UnityEngine;

namespace MapPanel
{
    /// <summary>
    /// Takes the sector code the player types and shows that sector's systems. The sector's name is
    /// "SECTOR_" plus the code, the form the clues store and the dispatch is judged on.
    /// </summary>
    public class SectorSelector : MonoBehaviour
    {
        public TMP_InputField sectorInput;

        public SystemSelector systemSelector;

        private string currentSectorName;

        public string CurrentSector => currentSectorName;

        /// <summary>
        /// A code a player can type: one capital letter and two digits, for example "K07".
        /// </summary>
        public static string GenerateSector()
        {
            return (char)('A' + Random.Range(0, 26)) + Random.Range(0, 100).ToString("00");
        }

        public void Focus()
        {
            sectorInput.enabled = true;
        }

        public void Unfocus()
        {
            sectorInput.enabled = false;
        }

        private void OnEnable()
        {
            sectorInput.onSubmit.AddListener(HandleSubmit);
        }

        private void OnDisable()
        {
            sectorInput.onSubmit.RemoveListener(HandleSubmit);
        }

        /// <summary>
        /// The systems are generated from the full sector name, the same name ClueManager hands to
        /// GenerateSystemName, so the clue's system is one of those shown.
        /// </summary>
        private void HandleSubmit(string code)
        {
            currentSectorName = "SECTOR_" + code;
            systemSelector.UpdateSector(currentSectorName);
        }

        public void Reset()
        {
            sectorInput.text = "";
            currentSectorName = null;
        }
    }
}

/*
 * Declares a CluePanel subclass with no members of its own, so all its behaviour is inherited.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class WavelengthAnalyzerPanel : CluePanel {
}

/*
 * Scene panel manager. Start instantiates every prefab, caches one panel of each main type, hides
 * them all, shows the starting set and writes the welcome note. activePanels doubles as the draw
 * order, with the last clicked panel at the end and given the highest priority. The manager can
 * also reset, lock or hide every panel, and it picks random clue panels from a list of allowed
 * types.
 */
using MapPanel;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelManager : SingletonMonobehaviour<PanelManager>
{
    public List<GameObject> panelPrefabs = new List<GameObject>();

    private List<BasePanel> activePanels = new List<BasePanel>();

    public TickerPanel Ticker { get; private set; }
    public TimerPanel Timer { get; private set; }
    public MapPanel.MapPanel Map { get; private set; }
    protected NotesPanel notes;
    public GameOverPanel GameOver { get; private set; }
    public ChancesRemainingPanel Chances { get; private set; }
    public SuccessPanel Success { get; private set; }
    public NetWorthPanel NetWorth { get; private set; }
    protected CatPicturePanel cat;

    private List<CluePanel.PanelType> availableCluePanels = new List<CluePanel.PanelType>();

    protected override string ManagerName => "Panel Manager";
    protected override bool Persistent => false;

    private void OnDestroy()
    {
        // The manager is not persistent, so the static instance is cleared when this scene's copy
        // is destroyed.
        instance = null;
    }

    private IEnumerator Start()
    {
        for (int i = 0; i < panelPrefabs.Count; i++)
        {
            var panel = Instantiate(panelPrefabs[i]).GetComponent<BasePanel>();
            activePanels.Add(panel);
        }

        ResetAvailableCluePanels();
        // Find returns the first panel of each type, so only one of each is reachable through
        // these properties.
        Ticker = activePanels.Find(x => x is TickerPanel) as TickerPanel;
        Map = activePanels.Find(x => x is MapPanel.MapPanel) as MapPanel.MapPanel;
        notes = activePanels.Find(x => x is NotesPanel) as NotesPanel;
        GameOver = activePanels.Find(x => x is GameOverPanel) as GameOverPanel;
        Chances = activePanels.Find(x => x is ChancesRemainingPanel) as ChancesRemainingPanel;
        Success = activePanels.Find(x => x is SuccessPanel) as SuccessPanel;
        NetWorth = activePanels.Find(x => x is NetWorthPanel) as NetWorthPanel;
        Timer = activePanels.Find(x => x is TimerPanel) as TimerPanel;
        HideAllPanels();
        Ticker.Show();
        Map.Show();
        notes.Show();
        // Two numbers from 10 to 89 are appended as text; e.g. 23 and 57 give employee #2357.
        notes.AddTextToNotes("Welcome valued employee #" + Random.Range(10, 90) + Random.Range(10, 90) + "! We have loaded a simulated first task for you to complete. Use the information in the <color=#F5F>\"Ticker\"</color> panel to complete the <color=#F5F>\"Galactic Location Acquisition Tool\"</color> panel. To complete the mission, press the large button at the bottom of the <color=#F5F>\"Galactic Location Acquisition Tool\"</color> panel.", true);
        Chances.Show();
        PanelClicked(Ticker);
        yield break;
    }

    public void AddPanel(BasePanel panel)
    {
        if (!activePanels.Contains(panel))
            activePanels.Add(panel);
    }

    public void PanelClicked(BasePanel panel)
    {
        // Removing and re-adding moves the panel to the end; e.g. clicking A in [A, B, C] gives
        // [B, C, A] with priorities 0, 1, 2, and then only A is focused.
        if (activePanels.Contains(panel))
        {
            activePanels.Remove(panel);
        }
        activePanels.Add(panel);

        for (int i = 0; i < activePanels.Count; i++)
        {
            activePanels[i].SetPriority(i);
            activePanels[i].Unfocus();
        }
        activePanels.Sort((x, y) => x.Priority.CompareTo(y.Priority));
        panel.Focus();
    }

    public CluePanel GetRandomPanel()
    {
        var type = availableCluePanels[Random.Range(0, availableCluePanels.Count)];
        // Returns the first clue panel of the drawn type, or null if none was instantiated.
        return activePanels.Find((x) => x is CluePanel clue && clue.panelType == type) as CluePanel;
    }

    public void ResetPanels()
    {
        for (int i = 0; i < activePanels.Count; i++)
        {
            activePanels[i].Reset();
        }
    }

    public void ResetAvailableCluePanels()
    {
        availableCluePanels.Clear();
        // Adds every type before NumPanels, six in all, so NumPanels itself is never picked.
        for (int i = 0; i < (int)CluePanel.PanelType.NumPanels; i++)
        {
            availableCluePanels.Add((CluePanel.PanelType)i);
        }
    }

    public void LockAllPanels()
    {
        for (int i = 0; i < activePanels.Count; i++)
        {
            activePanels[i].Unfocus();
            activePanels[i].Lock();
        }
    }
    public void HideAllPanels()
    {
        for (int i = 0; i < activePanels.Count; i++)
        {
            activePanels[i].Hide();
        }
    }
}

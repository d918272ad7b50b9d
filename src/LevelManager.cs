/*
 * Runs the sequence of rounds in a level. Start chooses the first run, and InitNextRun resets
 * panels and clue types and starts RunAfterDelay. RunAfterDelay builds four clue groups, from
 * authored intro data for early runs and from a random split of an abstraction budget later. It
 * generates them through ClueManager, posts each resulting value to the ticker, sets the timer and
 * advances currentRun. A map dispatch is compared field by field with the stored clue contents and
 * ends in WinRun or LoseRun.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : SingletonMonobehaviour<LevelManager>
{
    protected override string ManagerName { get { return "Level Manager"; } }
    protected override bool Persistent { get { return false; } }
    private int peopleSaved = 0;
    [SerializeField]
    private int currentRun = 0;
    public int PeopleSaved => peopleSaved;
    public int CurrentRun => currentRun;
    public struct ClueGroup
    {
        public int abstractions;
        public Clue.ClueType clueType;
    }

    [System.Serializable]
    public struct IntroClueData
    {
        public int abstractions;
    }

    [System.Serializable]
    public struct IntroLevelData
    {
        public IntroClueData SectorData;
        public IntroClueData SystemData;
        public IntroClueData PlanetData;
        public IntroClueData LocationData;
        public bool showTimer;
    }

    public int maxAllocations = 25;
    private TickerPanel ticker;
    private bool timeRunOut = false;
    private int abstractionAllocation;
    public float maxTimePerClue;
    public float minTimePerClue;
    [SerializeField]
    private IntroLevelData[] introLevels;
    
    
    IEnumerator Start()
    {
        // Low-stress and entry games start at the first intro level; other games skip every intro
        // level and begin with generated rounds.
        if(SingletonMonobehaviour<GameManager>.Instance.lowStressMode || SingletonMonobehaviour<GameManager>.Instance.startFromBeginning)
        {
            currentRun = 0;
        }
        else
        {
            currentRun = introLevels.Length;
        }
        // ticker must be fetched before InitNextRun, because InitClue passes every clue to it.
        yield return new WaitForSeconds(0.5f);
        ticker = SingletonMonobehaviour<PanelManager>.Instance.Ticker;
        InitNextRun();
    }

    void OnEnable()
    {
        MapPanel.MapPanel.OnDispatch += HandleMapDispatch;
    }

    void OnDisable()
    {
        MapPanel.MapPanel.OnDispatch -= HandleMapDispatch;
    }

    void HandleMapDispatch(MapPanel.MapPanel.DispatchData data)
    {
        // Every field must match its stored contents exactly, including the location string built
        // by ClueManager; any mismatch leads to LoseRun.
        if (data.sectorName == SingletonMonobehaviour<ClueManager>.Instance.GetClueData(Clue.ClueType.Sector)
           && data.systemName == SingletonMonobehaviour<ClueManager>.Instance.GetClueData(Clue.ClueType.System)
           && data.planetName == SingletonMonobehaviour<ClueManager>.Instance.GetClueData(Clue.ClueType.Planet)
           && data.location == SingletonMonobehaviour<ClueManager>.Instance.GetClueData(Clue.ClueType.Location))
        {
            Debug.Log("Won round");
            WinRun();
        }
        else
        {
            Debug.Log("Incorrect Information");
            Debug.Log(data.sectorName + " vs " + SingletonMonobehaviour<ClueManager>.Instance.GetClueData(Clue.ClueType.Sector));
            Debug.Log(data.systemName + " vs " + SingletonMonobehaviour<ClueManager>.Instance.GetClueData(Clue.ClueType.System));
            Debug.Log(data.planetName + " vs " + SingletonMonobehaviour<ClueManager>.Instance.GetClueData(Clue.ClueType.Planet));
            Debug.Log(data.location + " vs " + SingletonMonobehaviour<ClueManager>.Instance.GetClueData(Clue.ClueType.Location));
            LoseRun();
        }
    }

    IEnumerator RunAfterDelay()
    {
        yield return new WaitForSeconds(2);
        // The abstraction budget equals the run number, capped at maxAllocations; only generated
        // rounds use it.
        abstractionAllocation = currentRun;
        if (abstractionAllocation > maxAllocations)
        {
            abstractionAllocation = maxAllocations;
        }
        if (currentRun < introLevels.Length)
        {
            IntroLevelData levelData = introLevels[currentRun];
            // Groups are listed as Sector, System, Planet, Location because ClueManager derives
            // System and Planet names from the clues generated before them.
            ClueGroup[] clueGroups = new ClueGroup[]
            {
                new ClueGroup()
                {
                    abstractions = levelData.SectorData.abstractions,
                    clueType = Clue.ClueType.Sector
                },
                new ClueGroup()
                {
                    abstractions = levelData.SystemData.abstractions,
                    clueType = Clue.ClueType.System
                },
                new ClueGroup()
                {
                    abstractions = levelData.PlanetData.abstractions,
                    clueType = Clue.ClueType.Planet
                },
                new ClueGroup()
                {
                    abstractions = levelData.LocationData.abstractions,
                    clueType = Clue.ClueType.Location
                }
            };
            
            // Array outputs are flattened so that each value becomes its own ticker entry, and
            // intro entries keep this order.
            List<object> clues = new List<object>();
            foreach (var clueGroup in clueGroups)
            {
                object rawOutput = InitClue(clueGroup);
                if (rawOutput is object[] rawOutputs)
                {
                    foreach (var p in rawOutputs)
                    {
                        clues.Add(p);
                    }
                }
                else
                {
                    clues.Add(rawOutput);
                }
            }
            for (int i = 0; i < clues.Count; i++)
            {
                SingletonMonobehaviour<PanelManager>.Instance.Ticker.AddClueToTicker(clues[i].ToString());
            }
            if (levelData.showTimer && !SingletonMonobehaviour<GameManager>.Instance.lowStressMode)
            {
                SingletonMonobehaviour<PanelManager>.Instance.Timer.Show();
                // The timer gives maxTimePerClue seconds per ticker entry; lowStressMode, or a
                // level without showTimer, hides it instead.
                SingletonMonobehaviour<PanelManager>.Instance.Timer.SetTime(maxTimePerClue*clues.Count);
            }
            else
            {
                SingletonMonobehaviour<PanelManager>.Instance.Timer.Hide();
            }
        }
        else
        {
            int allocations = abstractionAllocation;
            Debug.Log(allocations);
            // Integer Random.Range excludes its maximum. Example with a budget of 12: location
            // draws 1–11, say 5, leaving 7; sector draws 1–6, say 3, leaving 4; system draws 0–3,
            // say 2, leaving 2; planet draws 0–1.
            int locationAbstraction = Random.Range(1, allocations);
            allocations -= locationAbstraction;
            Debug.Log(allocations);
            int sectorAbstraction = Random.Range(1, allocations);
            allocations -= sectorAbstraction;
            Debug.Log(allocations);
            int systemAbstraction = Random.Range(0, allocations);
            allocations -= systemAbstraction;
            Debug.Log(allocations);
            int planetAbstraction = Random.Range(0, allocations);
            allocations -= planetAbstraction;
            Debug.Log(allocations);

            // Each part takes its own draw; each later draw comes from what the earlier ones left.
            ClueGroup[] clueGroups = new ClueGroup[]
            {
            new ClueGroup()
            {
                abstractions = sectorAbstraction,
                clueType = Clue.ClueType.Sector
            },
            new ClueGroup()
            {
                abstractions = systemAbstraction,
                clueType = Clue.ClueType.System
            },
            new ClueGroup()
            {
                abstractions = planetAbstraction,
                clueType = Clue.ClueType.Planet
            },
            new ClueGroup()
            {
                abstractions = locationAbstraction,
                clueType = Clue.ClueType.Location
            }
            };
            List<object> clues = new List<object>();
            foreach (var clueGroup in clueGroups)
            {
                object rawOutput = InitClue(clueGroup);
                if (rawOutput is object[] rawOutputs)
                {
                    foreach (var p in rawOutputs)
                    {
                        clues.Add(p);
                    }
                }
                else
                {
                    clues.Add(rawOutput);
                }
            }
            // Generated rounds shuffle the ticker entries, so values from different clues are
            // mixed together.
            clues.Shuffle<object>();
            for (int i = 0; i < clues.Count; i++)
            {
                SingletonMonobehaviour<PanelManager>.Instance.Ticker.AddClueToTicker(clues[i].ToString());
            }
            if (!SingletonMonobehaviour<GameManager>.Instance.lowStressMode)
            {
                SingletonMonobehaviour<PanelManager>.Instance.Timer.Show();
                // Time per entry moves from maxTimePerClue toward minTimePerClue over the first
                // ten runs. At run 5 it is halfway, and from run 10 on Mathf.Lerp clamps it to
                // minTimePerClue.
                SingletonMonobehaviour<PanelManager>.Instance.Timer.SetTime(Mathf.Lerp(maxTimePerClue, minTimePerClue, currentRun/10f)*clues.Count);
            }
        }
        // currentRun is advanced only after the round is built, so during play it is one past the
        // run in progress; LoseRun relies on this when it saves currentRun - 1.
        currentRun++;
        SingletonMonobehaviour<PanelManager>.Instance.Chances.UpdateText();
    }

    public void InitNextRun()
    {
        // The resets happen immediately, while clue generation waits two seconds inside
        // RunAfterDelay.
        SingletonMonobehaviour<PanelManager>.Instance.ResetPanels();
        SingletonMonobehaviour<ClueManager>.Instance.ResetClueTypes();
        timeRunOut = false;
        StartCoroutine(RunAfterDelay());
    }

    protected object InitClue(ClueGroup group)
    {
        // At zero abstractions ClueManager returns a bare base clue with no panel. The else branch
        // handles that case by giving the ticker the clue itself and returning its readable
        // contents.
        Clue clue = SingletonMonobehaviour<ClueManager>.Instance.GetClue(group.abstractions, group.clueType);
        if (clue.GetPanel(0) != null)
        {
            // Each value of an array input goes to the ticker with the panel at its index, with
            // GetPanel clamping indexes past the last panel. The input is returned whole for the
            // caller to flatten.
            if (clue.clueInput is object[] clueInputs)
            {
                for (int i = 0; i < clueInputs.Length; i++)
                {
                    ticker.Init(clue.GetPanel(i), clueInputs[i]);
                }
            }
            else
            {
                ticker.Init(clue.GetPanel(0), clue.clueInput);
            }

            return clue.clueInput;
        }
        else
        {
            ticker.InitWithBaseClue(clue);
            return clue.clueContents;
        }
    }

    public void WinRun()
    {
        SingletonMonobehaviour<PanelManager>.Instance.Timer.StopTime();
        SingletonMonobehaviour<PanelManager>.Instance.Success.Show();
        // timeRunOut tells the success panel whether this win came after the timer expired.
        SingletonMonobehaviour<PanelManager>.Instance.Success.HandleWin(timeRunOut);
        SingletonMonobehaviour<PanelManager>.Instance.PanelClicked(SingletonMonobehaviour<PanelManager>.Instance.Success);
    }

    public void TimerExpire()
    {
        LoseRun();
        // Set after LoseRun so that a later WinRun in the same round sees it; InitNextRun clears
        // it.
        timeRunOut = true;
    }

    /// <summary>
    /// At zero chances the high scores are saved, every panel locks, and GameOver is unlocked before
    /// Show since Show ignores locked panels.
    /// </summary>
    public void LoseRun()
    {
        SingletonMonobehaviour<PanelManager>.Instance.Chances.ReduceChances();
        // remainingChances is read after ReduceChances, so the check includes this loss.
        if (SingletonMonobehaviour<PanelManager>.Instance.Chances.remainingChances <= 0)
        {
            // The run is over: keep its high scores, counting missions as the chances panel does.
            SingletonMonobehaviour<GameManager>.Instance.SaveRunsHighScore(currentRun - 1);
            SingletonMonobehaviour<GameManager>.Instance.SaveNetWorthHighScore((int)SingletonMonobehaviour<PanelManager>.Instance.NetWorth.Money);
            SingletonMonobehaviour<GameManager>.Instance.SavePeopleSavedHighScore(peopleSaved);
            SingletonMonobehaviour<PanelManager>.Instance.LockAllPanels();
            SingletonMonobehaviour<PanelManager>.Instance.GameOver.Unlock();
            SingletonMonobehaviour<PanelManager>.Instance.GameOver.Show();
            SingletonMonobehaviour<PanelManager>.Instance.Chances.Show();
        }
        else
        {
            // With chances left, the chances panel is passed to PanelClicked, as a clicked panel
            // would be.
            SingletonMonobehaviour<PanelManager>.Instance.PanelClicked(SingletonMonobehaviour<PanelManager>.Instance.Chances);
        }
    }

    public void AddPeopleSaved(int people)
    {
        // The total only grows, and it is saved as a high score when the game ends.
        peopleSaved += people;
        SingletonMonobehaviour<PanelManager>.Instance.Chances.UpdateText();
    }
}

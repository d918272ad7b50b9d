/*
 * Shows the result of a finished run and pays it out. HandleWin rolls and displays a payout that
 * depends on whether time ran out, storing it in fields; HandleContinueClicked then hands those
 * stored amounts to LevelManager and the net worth, hides the panel and starts the next run, so
 * HandleWin has to run first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class SuccessPanel : BasePanel
{
    float moneyEarned = 0;
    int peopleSaved;

    public TextMeshProUGUI displayText;

    public Button continueButton;

    protected override void OnEnable()
    {
        base.OnEnable();
        continueButton.onClick.AddListener(HandleContinueClicked);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        continueButton.onClick.RemoveListener(HandleContinueClicked);
    }

    public void HandleWin(bool timeRunOut)
    {
        int numberOfSalvage;
        int value;
        if (timeRunOut)
        {
            peopleSaved = 0;
            // Integer Random.Range excludes its maximum: 0 to 2 assets worth 100 to 190 each, so
            // at most 380 is paid.
            numberOfSalvage = Random.Range(0, 3);
            value = Random.Range(10, 20) * 10;
            moneyEarned = numberOfSalvage * value;
            displayText.text = string.Format("<color=red>Lives Lost!</color>\n<size=40%>Only Assets Recovered\n<size=75%>Assets Recovered: {0}\nAverage Value Per Asset: ${1}\n<color=#0F0>Total Payout: ${2}",
                numberOfSalvage,
                value,
                moneyEarned);
        }
        else
        {
            // A rescue pays 500 to 990 per person for 2 to 10 people, for example 4 people at 600
            // gives 2400.
            value = Random.Range(50, 100) * 10;
            peopleSaved = Random.Range(2, 11);
            moneyEarned = peopleSaved * value;
            displayText.text = string.Format("Rescue Successful!\n<size=75%>Employees Rescued: {0}\nAverage Value Per Life: ${1}\n<color=#0F0>Total Payout: ${2}",
                peopleSaved,
                value,
                moneyEarned);
        }
    }

    public void HandleContinueClicked()
    {
        // Rewards are applied before InitNextRun so the next run starts from the updated totals.
        SingletonMonobehaviour<LevelManager>.Instance.AddPeopleSaved(peopleSaved);
        SingletonMonobehaviour<PanelManager>.Instance.NetWorth.AddMoney(moneyEarned);
        Hide();
        SingletonMonobehaviour<LevelManager>.Instance.InitNextRun();
    }
}

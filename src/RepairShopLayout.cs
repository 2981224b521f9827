using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The repair shop: shows the current taxi's diagnosis and repairs one part, or all of them, for
/// money. During a ride the money is the ride's.
/// </summary>
public class RepairShopLayout : MonoBehaviour
{
    public GameObject _techDiagPaper;

    // Each button has a child "Price" Text.
    public Button _engineButton, _sparkButton, _lentButton, _tireButton, _bodyButton, _allButton;

    /// <summary>
    /// The price of one point of wear made good; a part is repaired up to its maximum.
    /// </summary>
    public int _pointPrice = 5;

    void Start()
    {
        _engineButton.onClick.AddListener(() => Repair(EnginePrice, diag => diag.RepairEngine()));
        _sparkButton.onClick.AddListener(() => Repair(SparkPrice, diag => diag.RepairSpark()));
        _lentButton.onClick.AddListener(() => Repair(LentPrice, diag => diag.RepairLent()));
        _tireButton.onClick.AddListener(() => Repair(TirePrice, diag => diag.RepairTire()));
        _bodyButton.onClick.AddListener(() => Repair(BodyPrice, diag => diag.RepairBody()));
        _allButton.onClick.AddListener(() => Repair(AllPrice, diag => diag.RepairAll()));
    }

    /// <summary>
    /// diffMoney is what was just paid (negative); a pause page around the layout shows it with
    /// the ride's money.
    /// </summary>
    public void UpdateLayout(int diffMoney = 0)
    {
        TechDiagnosisParams diag = Chauffeur.Instance.CurrentTaxi.TechDiagnosis;
        _techDiagPaper.GetComponent<TechDiagnosisPaper>().FillPaper(diag);

        ShowPrice(_engineButton, EnginePrice(diag));
        ShowPrice(_sparkButton, SparkPrice(diag));
        ShowPrice(_lentButton, LentPrice(diag));
        ShowPrice(_tireButton, TirePrice(diag));
        ShowPrice(_bodyButton, BodyPrice(diag));
        ShowPrice(_allButton, AllPrice(diag));

        for (Transform tr = transform; tr != null; tr = tr.parent)
        {
            FailedPanel failedPanel = tr.GetComponent<FailedPanel>();
            if (failedPanel != null)
            {
                failedPanel.UpdateMoneyText(diffMoney);
                break;
            }
        }
    }

    private void Repair(Func<TechDiagnosisParams, int> priceOf, Action<TechDiagnosisParams> repair)
    {
        TechDiagnosisParams diag = Chauffeur.Instance.CurrentTaxi.TechDiagnosis;
        int price = priceOf(diag);
        Taxicab taxicab = Taxicab.Instance;
        int money = taxicab != null ? taxicab.Money : Chauffeur.Instance.Money;

        if (price > money)
        {
            NotifMessage.Instance.ShowNotif(NotifMessageNames.InsufficientMoney.ToString(), true);
            return;
        }

        repair(diag);

        if (taxicab != null)
        {
            taxicab.ChangeMoney(-price);
            // The running taxi wears this same diagnosis: its body model follows the repair.
            taxicab.Vehicle.FitHealthConditionBody();
        }
        else
        {
            // Setting the money saves the profile, the repaired taxi with it.
            Chauffeur.Instance.Money -= price;
        }

        UpdateLayout(-price);
    }

    private void ShowPrice(Button button, int price)
    {
        button.transform.FindChild("Price").GetComponent<Text>().text = price.ToString("N0");
    }

    private int PointsPrice(float value, float max)
    {
        return (int)((max - value) * _pointPrice);
    }

    private int EnginePrice(TechDiagnosisParams diag)
    {
        return PointsPrice(diag.Engine, diag.EngineMax);
    }

    private int SparkPrice(TechDiagnosisParams diag)
    {
        return PointsPrice(diag.Spark, diag.SparkMax);
    }

    private int LentPrice(TechDiagnosisParams diag)
    {
        return PointsPrice(diag.Lent, diag.LentMax);
    }

    private int TirePrice(TechDiagnosisParams diag)
    {
        return PointsPrice(diag.Tire, diag.TireMax);
    }

    private int BodyPrice(TechDiagnosisParams diag)
    {
        return PointsPrice(diag.Body, diag.BodyMax);
    }

    private int AllPrice(TechDiagnosisParams diag)
    {
        return EnginePrice(diag) + SparkPrice(diag) + LentPrice(diag) + TirePrice(diag) + BodyPrice(diag);
    }
}

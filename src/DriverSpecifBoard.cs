using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The card of one store driver: his particulars, which the store gives the driver it sells, shown
/// in its texts.
/// </summary>
public class DriverSpecifBoard : MonoBehaviour
{
    public string Alias;
    public string Age;
    public string Address;
    public int Skill;

    public Text _aliasText, _ageText, _addressText, _skillText;

    void OnEnable()
    {
        _aliasText.text = Alias;
        _ageText.text = Age;
        _addressText.text = Address;
        _skillText.text = Skill.ToString();
    }
}

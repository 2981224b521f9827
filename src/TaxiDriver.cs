/*
 * Holds a driver's store type, alias, age, address and skill, and converts them to and from a
 * JSONObject. The constructor that reads JSON expects the keys type, alias, age, address and
 * skill, and ToJsonObject writes exactly those keys.
 */
using UnityEngine;

public class TaxiDriver
{
    // Fields.
    private StoreDriverTypes _driverType;
    private string _alias;
    private int _age;
    private string _address;
    private int _skill;

    // Constructors.
    public TaxiDriver(StoreDriverTypes type, string name, string alias, int age, string address, int skill)
    {
        _driverType = type;
        _alias = alias;
        _age = age;
        _address = address;
        _skill = skill;
    }

    public TaxiDriver(JSONObject jsonObj)
    {
        // The enum is rebuilt from its integer form: the long value i is narrowed to int, then
        // cast to StoreDriverTypes.
        _driverType = (StoreDriverTypes)(int)jsonObj.GetField("type").i;
        _alias = jsonObj.GetField("alias").str;
        _age = (int)jsonObj.GetField("age").i;
        _address = jsonObj.GetField("address").str;
        _skill = (int)jsonObj.GetField("skill").i;
    }

    // Properties.
    public StoreDriverTypes DriverType { get { return _driverType; } }
    public int Age { get { return _age; } }
    public string Address { get { return _address; } }
    public int Skill { get { return _skill; } }

    //--------------------------------------------------------------------------
    // Serializing.
    //--------------------------------------------------------------------------

    public JSONObject ToJsonObject()
    {
        JSONObject jObj = new JSONObject();

        // The driver type is written as an int so the JSON constructor can cast it back to the
        // enum.
        jObj.AddField("type", (int)_driverType);
        jObj.AddField("alias", _alias);
        jObj.AddField("age", _age);
        jObj.AddField("address", _address);
        jObj.AddField("skill", _skill);

        return jObj;
    }
}

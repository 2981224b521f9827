/*
 * Pairs a store cassette type with a name, and converts the pair to and from a JSONObject with the
 * keys type and name.
 */
using UnityEngine;

public class TaxiCassette
{
    // Fields.
    private StoreCassetteTypes _cassetteType;
    private string _name;

    // Constructors.
    public TaxiCassette(StoreCassetteTypes type, string name)
    {
        _cassetteType = type;
        _name = name;
    }

    public TaxiCassette(JSONObject jsonObj)
    {
        // The stored number is narrowed to int before the enum cast, mirroring the (int) cast used
        // when ToJsonObject writes it.
        _cassetteType = (StoreCassetteTypes)(int)jsonObj.GetField("type").i;
        _name = jsonObj.GetField("name").str;
    }

    // Properties.
    public StoreCassetteTypes CassetteType { get { return _cassetteType; } }
    public string Name { get { return _name; } }

    //--------------------------------------------------------------------------
    // Serializing.
    //--------------------------------------------------------------------------

    public JSONObject ToJsonObject()
    {
        JSONObject jObj = new JSONObject();

        jObj.AddField("type", (int)_cassetteType);
        jObj.AddField("name", _name);

        return jObj;
    }
}

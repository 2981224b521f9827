/*
 * Pairs a store horn type with a name, and converts the pair to and from a JSONObject. The type is
 * stored as its integer value under the key type.
 */
using UnityEngine;

public class TaxiHorn
{
    // Fields.
    private StoreHornTypes _hornType;
    private string _name;

    // Constructors.
    public TaxiHorn(StoreHornTypes type, string name)
    {
        _hornType = type;
        _name = name;
    }

    public TaxiHorn(JSONObject jsonObj)
    {
        // Fields are looked up by key, so reading name before type has no effect on the result.
        _name = jsonObj.GetField("name").str;
        _hornType = (StoreHornTypes)(int)jsonObj.GetField("type").i;
    }

    // Properties.
    public StoreHornTypes HornType { get { return _hornType; } }
    public string Name { get { return _name; } }

    //--------------------------------------------------------------------------
    // Serializing.
    //--------------------------------------------------------------------------

    public JSONObject ToJsonObject()
    {
        JSONObject jObj = new JSONObject();

        jObj.AddField("name", _name);
        jObj.AddField("type", (int)_hornType);

        return jObj;
    }
}

/*
 * Holds one taxi's id, name, brand, price and technical diagnosis values, and converts them to and
 * from a JSONObject. The first constructor takes a fresh id from GamePlayerPrefs. The JSON
 * constructor restores the stored id instead and never asks for a new one. ToJsonObject writes the
 * keys that the JSON constructor reads. The brand is stored as its integer value, and the
 * diagnosis as a nested object of ten floats.
 */
using UnityEngine;

public class Taxi
{
    // Fields.
    private int _id;
    private string _name = string.Empty;
    private int _price;
    private TaxiBrands _brand;
    private TechDiagnosisParams _techDiagnosis;

    // Constructors.

    public Taxi(string name, TaxiBrands brand, int price, TechDiagnosisParams techDiag)
    {
        // The id comes from the shared GamePlayerPrefs instance, not from the caller, and is drawn
        // before any field is set.
        int taxiId = GamePlayerPrefs.Instance.NewTaxiId();

        _id = taxiId;
        _name = name;
        _price = price;
        _brand = brand;
        _techDiagnosis = techDiag;
    }

    public Taxi(JSONObject jsonObj)
    {
        // Numbers are read through the integer member i and narrowed to int. Brand passes through
        // int before the enum cast, matching the (int) cast in ToJsonObject.
        _id = (int)jsonObj.GetField("id").i;
        _name = jsonObj.GetField("name").str;
        _brand = (TaxiBrands)(int)jsonObj.GetField("brand").i;
        _price = (int)jsonObj.GetField("price").i;

        // Each current value and its Max counterpart are read as floats and passed in the
        // constructor's order: the five current values first, then the five maxima.
        JSONObject techDiagObj = jsonObj.GetField("techDiagnosis");
        float engine = techDiagObj.GetField("engine").f;
        float spark = techDiagObj.GetField("spark").f;
        float lent = techDiagObj.GetField("lent").f;
        float tire = techDiagObj.GetField("tire").f;
        float body = techDiagObj.GetField("body").f;
        float engineMax = techDiagObj.GetField("engineMax").f;
        float sparkMax = techDiagObj.GetField("sparkMax").f;
        float lentMax = techDiagObj.GetField("lentMax").f;
        float tireMax = techDiagObj.GetField("tireMax").f;
        float bodyMax = techDiagObj.GetField("bodyMax").f;

        _techDiagnosis = new TechDiagnosisParams(engine, spark, lent, tire, body, engineMax, sparkMax, lentMax, tireMax, bodyMax);
    }

    // Properties.
    public int Id { get { return _id; } }
    public string Name { get { return _name; } }
    public int Price { get { return _price; } }
    public TaxiBrands Brand { get { return _brand; } }
    public TechDiagnosisParams TechDiagnosis { get { return _techDiagnosis; } }

    public void CloneTechDiagnosis(TechDiagnosisParams diagParams)
    {
        // Keeps a new TechDiagnosisParams built from diagParams instead of assigning diagParams
        // itself.
        _techDiagnosis = new TechDiagnosisParams(diagParams);
    }

    //--------------------------------------------------------------------------
    // Serializing.
    //--------------------------------------------------------------------------

    public JSONObject ToJsonObject()
    {
        JSONObject jObj = new JSONObject();

        jObj.AddField("id", _id);
        jObj.AddField("name", _name);
        jObj.AddField("brand", (int)_brand);
        jObj.AddField("price", _price);

        // These key names must stay identical to those read in the JSON constructor for a saved
        // taxi to load back.
        JSONObject techDiagObj;
        techDiagObj = new JSONObject();
        techDiagObj.AddField("engine", _techDiagnosis.Engine);
        techDiagObj.AddField("spark", _techDiagnosis.Spark);
        techDiagObj.AddField("lent", _techDiagnosis.Lent);
        techDiagObj.AddField("tire", _techDiagnosis.Tire);
        techDiagObj.AddField("body", _techDiagnosis.Body);
        techDiagObj.AddField("engineMax", _techDiagnosis.EngineMax);
        techDiagObj.AddField("sparkMax", _techDiagnosis.SparkMax);
        techDiagObj.AddField("lentMax", _techDiagnosis.LentMax);
        techDiagObj.AddField("tireMax", _techDiagnosis.TireMax);
        techDiagObj.AddField("bodyMax", _techDiagnosis.BodyMax);
        jObj.AddField("techDiagnosis", techDiagObj);

        return jObj;
    }
}

/*
 * Tracks wear on five car parts (engine, spark, lent, tire, body) and turns it into ratios, repair
 * actions and a health grade based on the body. TechDiagInitialValues holds one serializable
 * starting number per part. TechDiagnosisParams keeps a current value and a maximum for each part.
 * Its constructors store values as given, while its property setters clamp them. GetSeccondHand
 * relies on those clamping setters to build a worn copy.
 */
using UnityEngine;

[System.Serializable]
public class TechDiagInitialValues
{
	public float engine;
	public float spark;
	public float lent;
	public float tire;
	public float body;

	/// <summary>
	/// Gives every part the same value.
	/// </summary>
	public TechDiagInitialValues(float val)
	{
		engine = val;
		spark = val;
		lent = val;
		tire = val;
		body = val;
	}
}

public class TechDiagnosisParams
{
	/// <summary>
	/// Percent properties divide by this fixed 100 whatever a part's own maximum is, and the
	/// setters never let a value fall below ParamsMinValue.
	/// </summary>
	public const float ParamsMaxValue = 100.0f;
	public const float ParamsMinValue = 10.0f;

	float engineMax = ParamsMaxValue;
	float sparkMax = ParamsMaxValue;
	float lentMax = ParamsMaxValue;
	float tireMax = ParamsMaxValue;
	float bodyMax = ParamsMaxValue;

	float engine = ParamsMaxValue;
	float spark = ParamsMaxValue;
	float lent = ParamsMaxValue;
	float tire = ParamsMaxValue;
	float body = ParamsMaxValue;

	public TechDiagnosisParams(float engine, float spark, float lent, float tire, float body, float engineMax, float sparkMax,
		float lentMax, float tireMax, float bodyMax)
	{
		this.engine = engine;
		this.spark = spark;
		this.lent = lent;
		this.tire = tire;
		this.body = body;

		this.engineMax = engineMax;
		this.sparkMax = sparkMax;
		this.lentMax = lentMax;
		this.tireMax = tireMax;
		this.bodyMax = bodyMax;
	}

	public TechDiagnosisParams()
	{

	}

	/// <summary>
	/// Copies all ten fields, so the copy can be changed without touching the source.
	/// </summary>
	public TechDiagnosisParams(TechDiagnosisParams clone)
	{
		engine = clone.engine;
		spark = clone.spark;
		lent = clone.lent;
		tire = clone.tire;
		body = clone.body;
		engineMax = clone.engineMax;
		sparkMax = clone.sparkMax;
		lentMax = clone.lentMax;
		tireMax = clone.tireMax;
		bodyMax = clone.bodyMax;
	}

	public float EngineMax
	{
		get{ return engineMax; }
	}

	public float SparkMax
	{
		get{ return sparkMax; }
	}

	public float LentMax
	{
		get{ return lentMax; }
	}

	public float TireMax
	{
		get{ return tireMax; }
	}

	public float BodyMax
	{
		get{ return bodyMax; }
	}

	public float Engine
	{
		get{ return engine; }
		set{ engine = value;
			// Clamps to [ParamsMinValue, engineMax]: with a max of 100, setting 5 stores 10 and
			// setting 130 stores 100. The other four setters follow the same rule.
			engine = Mathf.Clamp (engine, ParamsMinValue, engineMax);
		}
	}

	public float Spark
	{
		get{ return spark; }
		set{ spark = value;
			spark = Mathf.Clamp (spark, ParamsMinValue, sparkMax);}
	}

	public float Lent
	{
		get{ return lent; }
		set{ lent = value;
			lent = Mathf.Clamp (lent, ParamsMinValue, lentMax);
		}
	}

	public float Tire
	{
		get{ return tire; }
		set{ tire = value;
			tire = Mathf.Clamp (tire, ParamsMinValue, tireMax);
		}

	}

	public float Body
	{
		get{ return body; }
		set{ body = value;
			body = Mathf.Clamp (body, ParamsMinValue, bodyMax);
		}
	}

	/// <summary>
	/// Factor is relative to the part's own maximum, so 50 out of a max of 80 gives 0.625, while
	/// EnginePercent for the same value gives 0.5.
	/// </summary>
	public float EngineFactor
	{
		get{ return engine / engineMax; }
	}

	public float SparkFactor
	{
		get{ return spark / sparkMax; }
	}

	public float LentFactor
	{
		get{ return lent / lentMax; }
	}

	public float TireFactor
	{
		get{ return tire / tireMax; }
	}

	public float BodyFactor
	{
		get{ return body / bodyMax; }
	}

	public float EnginePercent
	{
		get{ return engine/ ParamsMaxValue; }
	}

	public float SparkPercent
	{
		get{ return spark / ParamsMaxValue; }
	}

	public float LentPercent
	{
		get{ return lent / ParamsMaxValue; }
	}

	public float TirePercent
	{
		get{ return tire / ParamsMaxValue; }
	}

	public float BodyPercent
	{
		get{ return body / ParamsMaxValue;}
	}
		
	public float EngineMaxPercent
	{
		get{ return engineMax/ ParamsMaxValue; }
	}

	public float SparkMaxPercent
	{
		get{ return sparkMax / ParamsMaxValue; }
	}

	public float LentMaxPercent
	{
		get{ return lentMax / ParamsMaxValue; }
	}

	public float TireMaxPercent
	{
		get{ return tireMax / ParamsMaxValue; }
	}

	public float BodyMaxPercent
	{
		get{ return bodyMax / ParamsMaxValue;}
	}

	/// <summary>
	/// Repairs assign the maximum directly rather than going through the clamping setter.
	/// </summary>
	public void RepairEngine()
	{
		engine = engineMax;
	}

	public void RepairSpark()
	{
		spark = sparkMax;
	}

	public void RepairLent()
	{
		lent = lentMax;
	}
		
	public void RepairTire()
	{
		tire = tireMax;
	}

	public void RepairBody()
	{
		body = bodyMax;
	}

	public void RepairAll()
	{
		engine = engineMax;
		spark = sparkMax;
		lent = lentMax;
		tire = tireMax;
		body = bodyMax;
	}

	public HealthConditions GetHealthCondition()
	{
		HealthConditions cond = HealthConditions.None;

		const float CondThr = 1.0f / 3.0f;

		float minCond = CondThr;

		// Raising the third by 1% puts the bands at about 0.337, 0.673 and 1.01 of bodyMax. A
		// factor of exactly 1/3 or 2/3 therefore lands in the lower band despite float rounding.
		// For example, body 50 of 100 gives 0.5, which is Crashed. A factor above 1.01 leaves
		// None.
		minCond *= 1.01f;

		if (BodyFactor <= minCond)
		{
			cond = HealthConditions.Broken;
		}
		else if (BodyFactor <= minCond * 2.0f)
		{
			cond = HealthConditions.Crashed;
		}
		else if (BodyFactor <= minCond * 3.0f)
		{
			cond = HealthConditions.Intact;
		}

		return cond;
	}

	public TechDiagnosisParams GetSeccondHand(float engineCoef, float sparkCoef, float lentCoef, 
		float tireCoef, float bodyCoef)
	{
		TechDiagnosisParams tdp = new TechDiagnosisParams(this);
		// Each product goes through the clamping setter. Engine 80 with coefficient 0.1 gives 8
		// and is stored as 10, and coefficients above 1 stop at the part's maximum.
		tdp.Engine *= engineCoef;
		tdp.Spark *= sparkCoef;
		tdp.Lent *= lentCoef;
		tdp.Tire *= tireCoef;
		tdp.Body *= bodyCoef;
		return tdp;
	}
}

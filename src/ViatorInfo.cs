/// <summary>
/// Per-ride record handed to the cab. The full constructor draws its id from a static counter
/// incremented per call, so ids start at 1 and rise through a run; the parameterless form leaves id
/// 0 and, through Empty, marks the record empty by name with -1 in the numeric fields.
/// </summary>
public class ViatorInfo
{
	private static int Last_Id = 0;
	
	public int id;
	public ViatorNames name;
	public float begin;
	public float travel;
	
	public byte arrived;
	public float saySpeed;
	public int sayUnsafe;
	public sbyte getOffGrade;
    public float fairCoef;
	
	public ViatorInfo(ViatorNames name, float begin, float travel, byte arrived, float saySpeed, int sayUnsafe, float fairCoef)
	{
		this.id = Last_Id = Last_Id + 1;
		this.name = name;
		this.begin = begin;
		this.travel = travel;
		this.arrived = arrived;
		this.saySpeed = saySpeed;
		this.sayUnsafe = sayUnsafe;
        this.fairCoef = fairCoef;
	}
	
	public ViatorInfo()
	{
		Empty();
	}
	
	public void Empty()
	{
		this.name = ViatorNames.Empty;
		this.begin = -1;
		this.travel = -1;
		arrived = 0;
		saySpeed = -1;
		sayUnsafe = -1;
		getOffGrade = 0;
		fairCoef = 0;
	}
	
	public bool IsEmpty()
	{
        return this.name == ViatorNames.Empty;
	}
	
}

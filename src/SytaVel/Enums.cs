// The league's enums.
namespace SytaVel
{
    /// <summary>
    /// A LeagueState left at its default is Current, the zero value.
    /// </summary>
    public enum LeagueState { Current, Last, ended }

    public enum AvailbltyState { None, NotRegister, Registered }

    public enum FuncErrorState { }
}

/// <summary>
/// Holds one shared static text label that other code can read.
/// </summary>
public class DllInfo
{
    /// <summary>
    /// The field is not readonly, so any code can reassign it.
    /// </summary>
    public static string OtherDllName = "其它DLL";
}

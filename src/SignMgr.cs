/// <summary>
/// Sign-in progress: SignDay is the last day signed, and dayInterval above 0 lets the next day be
/// claimed.
/// </summary>
public class SignMgr : Singleton<SignMgr>
{
    public int SignDay { get; set; }
    public int dayInterval;
}

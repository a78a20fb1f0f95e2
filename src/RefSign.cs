/// <summary>
/// One day of the sign-in table; SignInfo reads only Day.
/// </summary>
public class RefSign
{
    public int Day;
}

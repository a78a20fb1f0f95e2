/*
 * Derives one sign-in entry's state from SignMgr: days up to SignDay are signed, the following day
 * is signable only while dayInterval is positive, and later days stay locked.
 */
using UnityEngine;

public class SignInfo
{
    public RefSign refSign;
    public SignState signState;

    public SignInfo(RefSign _refSign)
    {
        refSign = _refSign;
        Refresh();
    }

    public void Refresh()
    {
        if (refSign.Day <= Singleton<SignMgr>.Instance.SignDay)
        {
            signState = SignState.Signed;
        }
        else if (refSign.Day == Singleton<SignMgr>.Instance.SignDay + 1 && Singleton<SignMgr>.Instance.dayInterval > 0)
        {
            signState = SignState.CanSign;
        }
        else
        {
            signState = SignState.SignLock;
        }
    }
}

/// <summary>
/// Message handler; _objs is the argument array given to Send.SendMsg.
/// </summary>
public delegate void BroadcastCallBack(object[] _objs);

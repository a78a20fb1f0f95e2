/*
 * Takes the pooled path root in Init and exposes its four named PathCreator children as properties
 * that only this class sets. Its battle and message hooks are empty, and the properties stay null
 * until Init has run.
 */
using UnityEngine;
using PathCreation;
using DG.Tweening;

public class PathMgr : Singleton<PathMgr>
{
    GameObject pathRoot;
    public PathCreator EnterPath { get; private set; }
    public PathCreator HidePath { get; private set; }
    public PathCreator WaitPath { get; private set; }
    public PathCreator OuterPath { get; private set; }

    public void Init()
    {
        pathRoot = ObjectPool.Instance.Get("Env", "PathRoot",false);

        InitPath();
        InitMsg();
    }

    public void Clear()
    {
        ClearMsg();
    }

    public void StartBattle()
    {

    }
    public void InitMsg() { }
    public void ClearMsg() { }

    void InitPath()
    {
        EnterPath = Util.GetChildControl<PathCreator>(pathRoot, "EnterPath");
        HidePath = Util.GetChildControl<PathCreator>(pathRoot, "HidePath");
        WaitPath = Util.GetChildControl<PathCreator>(pathRoot, "WaitPath");
        OuterPath = Util.GetChildControl<PathCreator>(pathRoot, "OuterPath");
    }
}

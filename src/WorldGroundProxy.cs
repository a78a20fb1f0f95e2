/*
 * Keeps the ground material in step with the current world. The material is applied on enable and
 * again on each WorldChange message while the object is enabled.
 */
using UnityEngine;

public class WorldGroundProxy : MonoBehaviour
{
    private MeshRenderer skinMR;

    private void Awake()
    {
        skinMR = gameObject.GetComponent<MeshRenderer>();
    }

    private void OnEnable()
    {
        SetMat(Singleton<WorldMgr>.Instance.CurWorldID);
        // The handler is registered on enable and removed on disable, so a disabled ground ignores
        // world changes and updates again when re-enabled.
        Send.RegisterMsg(SendType.WorldChange, OnWorldChange);
    }

    private void OnDisable()
    {
        Send.UnregisterMsg(SendType.WorldChange, OnWorldChange);
    }

    private void OnWorldChange(object[] _objs)
    {
        SetMat(Singleton<WorldMgr>.Instance.CurWorldID);
    }

    private void SetMat(int worldID)
    {
        if (worldID >= 4)
        {
            worldID = 0;
        }

        // For example, world 1 loads "world02". Ids of 4 or more were mapped back to 0 above, so
        // they load "world01".
        string matName = string.Format("world0{0}", worldID + 1);
        skinMR.material = Singleton<ObjectPool>.Instance.GetObj<Material>("Materials", matName);
    }
}

/*
 * Applies the material for the current world to the object's renderer on enable and on every
 * WorldChange message while enabled. It uses the MeshRenderer if there is one, otherwise a
 * SkinnedMeshRenderer.
 */
using UnityEngine;

public class WorldMatProxy : MonoBehaviour
{
    private MeshRenderer mr;
    private SkinnedMeshRenderer skinMR;

    private void Awake()
    {
        mr = gameObject.GetComponent<MeshRenderer>();
        // The skinned renderer is looked up only when there is no MeshRenderer, so at most one of
        // the two fields is set.
        if (mr == null)
        {
            skinMR = gameObject.GetComponent<SkinnedMeshRenderer>();
        }

    }

    private void OnEnable()
    {
        SetMat(Singleton<WorldMgr>.Instance.CurWorldID);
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

        // Material names follow the SkinMatProxy pattern, for example world 3 gives
        // "stage_world04".
        string matName = string.Format("stage_world0{0}", worldID + 1);

        // If the object has neither renderer, no material is assigned.
        if (mr == null)
        {
            if (skinMR != null)
            {
                skinMR.material = Singleton<ObjectPool>.Instance.GetObj<Material>("Materials", matName);
            }
        }
        else
        {
            mr.material = Singleton<ObjectPool>.Instance.GetObj<Material>("Materials", matName);
        }
    }
}

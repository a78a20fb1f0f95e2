/*
 * Each time the object is enabled, the skinned mesh's material is set to the pooled material that
 * matches the current world.
 */
using UnityEngine;

public class SkinMatProxy : MonoBehaviour
{
    private SkinnedMeshRenderer skinMR;

    private void Awake()
    {
        skinMR = gameObject.GetComponent<SkinnedMeshRenderer>();
    }

    private void OnEnable()
    {
        SetMat(Singleton<WorldMgr>.Instance.CurWorldID);
    }

    public void SetMat(int worldID)
    {
        // Any world id of 4 or more falls back to world 0.
        if (worldID >= 4)
        {
            worldID = 0;
        }

        // For example, worldID 2 gives "stage_world03". The "0" is written literally, so only
        // single-digit numbers fit this naming.
        string matName = string.Format("stage_world0{0}", worldID + 1);
        skinMR.material = Singleton<ObjectPool>.Instance.GetObj<Material>("Materials", matName);
    }
}

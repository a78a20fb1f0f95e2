/*
 * Renders one sword model that mirrors a SwordInfo while the sword sits at a stage or is sold off
 * toward its park. Init wraps every child model whose name contains "Sword" in a SwordProxy.
 * SetData shows the proxy at SwordIndex. OnUpdate then copies position from the stage parent or
 * from SwordInfoGO and plays the Forge clip at a point taken from the stage's animation state. The
 * view clears and hides itself once its key is empty, or once the sword goes to WaitSell or moves
 * off unsold.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SwordItemView : MonoBehaviour
{
    /// <summary>
    /// Copied once in SetData; OnUpdate treats an empty value as unbound and clears.
    /// </summary>
    public string SaveKey { get; private set; } = "";

    public SwordInfo curSwordInfo { get; private set; }
    private List<SwordProxy> swordProxyList = new List<SwordProxy>();
    private SwordProxy curSwordProxy;
    private Animator animator;
    /// <summary>
    /// HitIndex last applied by SetColor, so materials are rebuilt only when it changes; -1 forces
    /// a rebuild.
    /// </summary>
    private int curIndex = -1;

    /// <summary>
    /// Needs a Root child with an Animator and a Root/Swords/Sword holder. Proxies are indexed in
    /// child order, and that order must match SwordIndex.
    /// </summary>
    public void Init()
    {
        animator = Util.GetChildControl<Animator>(gameObject, "Root");
        var swordView = Util.GetChildControl<Transform>(gameObject, "Root/Swords/Sword");

        for (int i = 0; i < swordView.childCount; i++)
        {
            GameObject tempSword = swordView.GetChild(i).gameObject;
            if (tempSword.name.Contains("Sword"))
            {

                SwordProxy swordProxy = Util.AddMissingComponent<SwordProxy>(tempSword);
                swordProxy.Init();
                swordProxyList.Add(swordProxy);
                tempSword.SetActive(false);
            }
        }

    }




    public void SetData(SwordInfo _swordInfo)
    {
        curSwordInfo = _swordInfo;
        // Reset so SetColor reapplies materials for the newly bound sword.
        curIndex = -1;

        SetShowSword(curSwordInfo.SwordIndex);
        SaveKey = curSwordInfo.SaveKey;
        SyncPos();
        UpdateAnim();
    }




    public void ClearData()
    {
        curSwordInfo = null;
        SaveKey = "";
        Util.SetActiveExten(gameObject, false);
    }


    /// <summary>
    /// Hidden swords skip syncing but stay bound, so they are not cleared.
    /// </summary>
    public void OnUpdate()
    {
        if (curSwordInfo == null)
        {
            return;
        }
        else
        {
            if (SaveKey == "")
            {
                ClearData();
                return;
            }


            if (curSwordInfo.IsHide)
            {
                Util.SetActiveExten(this.gameObject, false);
                return;
            }


            SyncPos();
            UpdateAnim();


        }
    }


    /// <summary>
    /// An index outside the list hides every proxy and leaves curSwordProxy at its previous value.
    /// </summary>
    private void SetShowSword(int index)
    {
        for (int i = 0; i < swordProxyList.Count; i++)
        {
            Util.SetActiveExten(swordProxyList[i].gameObject, index == i);
            if (index == i)
            {
                curSwordProxy = swordProxyList[i];
            }
        }
    }

    /// <summary>
    /// Normalized times in the Forge clip: each hit advances a third, and each Manual state holds
    /// the pose of the hit before it.
    /// </summary>
    const float HIT_1 = 0.33f;
    const float HIT_2 = 0.66f;
    const float HIT_3 = 1f;
    private void UpdateAnim()
    {
        if (curSwordInfo == null || curSwordInfo.CurStageInfo == null)
            return;
        if (!gameObject.activeSelf)
        {
            return;
        }
        switch (curSwordInfo.CurStageInfo.CurAnimState)
        {
            // Mining scrubs the clip to the stage's own SwordAnim progress instead of a fixed
            // point.
            case StageAnimState.Mining:

                SetColor();
                animator.Play("Forge", -1, curSwordInfo.CurStageInfo.SwordAnim);
                break;
            case StageAnimState.GetSword:
                animator.Play("Forge", -1, 0);
                SetColor();
                break;
            case StageAnimState.PutSowrd:
                animator.Play("Forge", -1, 0);
                SetColor();
                break;

            case StageAnimState.Manual1:
                animator.Play("Forge", -1, 0);
                break;
            case StageAnimState.Hit1:
                animator.Play("Forge", -1, HIT_1);
                SetColor();
                break;

            case StageAnimState.Manual2:
                animator.Play("Forge", -1, HIT_1);
                break;
            case StageAnimState.Hit2:
                animator.Play("Forge", -1, HIT_2);
                SetColor();
                break;

            case StageAnimState.Manual3:
                animator.Play("Forge", -1, HIT_2);
                break;
            case StageAnimState.Hit3:
                animator.Play("Forge", -1, HIT_3);
                SetColor();
                break;
            case StageAnimState.CompleteSword:
                animator.Play("Forge", -1, HIT_3);
                SetColor();
                break;
            case StageAnimState.HandUp:

                SetColor();
                break;
            case StageAnimState.Pick1:
                break;
            case StageAnimState.Pick2:
                break;
            case StageAnimState.Pick3:
                break;
            case StageAnimState.Rock1:
                break;
            case StageAnimState.Rock2:
                break;
            case StageAnimState.Rock3:
                break;
            case StageAnimState.MoveRock:
                break;


            case StageAnimState.WaitForge:
                break;


        }
    }

    /// <summary>
    /// A non-forge stage shows model 3 with only its shared material. A forge stage shows the model
    /// at HitIndex plus an overlay material: HitIndex 2 gives model 2 with materials [shared,
    /// swordMatList[2]], and later calls still at 2 return early.
    /// </summary>
    private void SetColor()
    {
        SkinnedMeshRenderer skinnedMesh = null;
        int setMatIndex;
        if (curSwordInfo.CurStageInfo.CurStageType != StageType.Forge)
        {
            int modelIndex = 3;
            // Cleared so a later forge stage rebuilds its materials even if HitIndex matches the
            // old value.
            curIndex = -1;
            skinnedMesh = curSwordProxy.SetSwordActive(modelIndex);
            if (skinnedMesh != null)
            {
                skinnedMesh.materials = new Material[] { skinnedMesh.sharedMaterial };
            }
        }
        else
        {
            // Expects every Forge-type stage to be a StageForgeInfo.
            setMatIndex = (curSwordInfo.CurStageInfo as StageForgeInfo).HitIndex;

            if (curIndex == setMatIndex)
            {
                return;
            }
            else
            {
                curIndex = setMatIndex;
            }
            skinnedMesh = curSwordProxy.SetSwordActive(curIndex);

            if (skinnedMesh != null)
            {

                skinnedMesh.materials = new Material[] { skinnedMesh.sharedMaterial, Singleton<SwordViews>.Instance.swordMatList[setMatIndex] };
            }

        }


    }

    /// <summary>
    /// A sword marked sold keeps being followed after its key empties; any other keyless sword
    /// clears the view.
    /// </summary>
    private void SyncPos()
    {
        if (curSwordInfo == null)
        {
            Util.SetActiveExten(this.gameObject, false);
            return;
        }

        if (!curSwordInfo.IsSellSword && curSwordInfo.SaveKey == "")
        {
            ClearData();
            return;
        }




        switch (curSwordInfo.CurSwordState)
        {
            // Follows the stage's parent transform and stays hidden until SetSwordParent supplies
            // one.
            case SwordState.Show:

                if (curSwordInfo.SwordParent == null)
                {
                    Util.SetActiveExten(this.gameObject, false);
                    return;
                }
                transform.position = curSwordInfo.SwordParent.position;
                transform.rotation = curSwordInfo.SwordParent.rotation;
                Util.SetActiveExten(this.gameObject, true);
                break;
            // Only sold swords are tracked in flight here; unsold ones heading to a park are
            // dropped from this view.
            case SwordState.MoveToSell:
                if (!curSwordInfo.IsSellSword)
                {
                    ClearData();
                    return;
                }
                transform.position = curSwordInfo.SwordInfoGO.transform.position;
                transform.rotation = curSwordInfo.SwordInfoGO.transform.rotation;
                Util.SetActiveExten(this.gameObject, true);
                break;
            case SwordState.WaitSell:
                ClearData();
                break;
            case SwordState.None:
                break;
        }
    }





}

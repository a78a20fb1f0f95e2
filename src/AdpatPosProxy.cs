/*
 * Moves and scales this object to a slot chosen by the current stage move level from
 * BottomDataMgr. Enabling the object snaps it into place and subscribes to three messages.
 * Bottom-data changes animate to the new slot, while world changes and battle starts snap to it
 * instantly. Disabling removes the subscriptions.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// （首页）适配当前进度所挡住的位置
/// </summary>
public class AdpatPosProxy : MonoBehaviour
{
    /// <summary>
    /// Stage level that maps to the first entry of posList and scaleList; any lower level leaves
    /// the object untouched.
    /// </summary>
    public int startLevel = 0;
    
	public List<Vector3> posList = new List<Vector3>();
	public List<Vector3> posXList = new List<Vector3>();
	/// <summary>
	/// Scale for each entry of posList by the same index, so it needs at least as many entries as
	/// posList.
	/// </summary>
	public List<float> scaleList = new List<float>();

    private const float animTime = 0.3f;
    private Tweener moveTweener;
    private Tweener scaleTweener;
    void Awake()
    {
        
    }

    void OnEnable()
    {
        SetPos(true);
        Send.RegisterMsg(SendType.BottomDataChange, OnBottomDataChange);
        Send.RegisterMsg(SendType.OnStartBattle, OnStartBattle);
        Send.RegisterMsg(SendType.WorldChange, OnWorldChange);
    }
    void OnDisable()
    {
        Send.UnregisterMsg(SendType.BottomDataChange, OnBottomDataChange);
        Send.UnregisterMsg(SendType.OnStartBattle, OnStartBattle);
        Send.UnregisterMsg(SendType.WorldChange, OnWorldChange);
    }

    void OnBottomDataChange(object[] _objs)
    {
        SetPos(false);
    }
    void OnWorldChange(object[] _objs)
    {
        SetPos(true);
    }
    void OnStartBattle(object[] _objs)
    {
        SetPos(true);
    }

    public Vector3 SetPos(bool skipAnim)
    {
        int index = Singleton<BottomDataMgr>.Instance.GetStageMoveLevel();



        index -= startLevel;

        if(index < 0)
        {
            return transform.position;
        }

        // Example: level 7 with startLevel 2 gives index 5, and with four positions it is clamped
        // to 3, so every level beyond the list reuses the last slot.
        index = index >= posList.Count ? posList.Count - 1 : index;

        // An object already at the target position returns without changing its scale or stopping
        // running tweens.
        if (transform.localPosition == posList[index])
        {
            return transform.position;
        }

        if (moveTweener != null)
        {
            moveTweener.Kill();
        }
        if (scaleTweener != null)
        {
            scaleTweener.Kill();
        }

        if (skipAnim)
        {
            transform.localPosition = posList[index];
            transform.localScale = scaleList[index] * Vector3.one;
        }
        else
        {
            moveTweener = transform.DOLocalMove(posList[index], animTime);
            scaleTweener = transform.DOScale(scaleList[index], animTime);
        }
        // Returns the world position as it is now; when animating, the tweens have not moved the
        // object yet.
        return transform.position;

    }
}

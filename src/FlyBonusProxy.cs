/*
 * Animates a tappable bonus button that flies between preset screen positions. ShowFly sets the
 * reward text, places the button at the spawn point and tweens it to a random position. From there
 * RepeMove keeps sending it along wavy paths to mirrored points, with a pause after each. After 45
 * s, Update sends it back toward the spawn side, and StopAnim finally hides it and broadcasts
 * ResetFlyBonus. A tap, or a reward ad that is not ready, calls StopAnim directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FlyBonusProxy : MonoBehaviour
{
    Button btnReward;
    Image imgAD;
    Text txtGold;
    RectTransform rt;

    /// <summary>
    /// Handle for the pending CoRepeMove wait, so that recycling or stopping can cancel the next
    /// leg.
    /// </summary>
    Coroutine CoMove;
    const float ANIM_TIME = 4;
    const float WAIT_TIME = 3;
    const float REWARD_DISAPPEAR_TIME = 45;

    /// <summary>
    /// Horizontal side: 1 or -1. Target x values are multiplied by it, and it also selects the
    /// tilt.
    /// </summary>
    int dir = 1;

    float startTime;

    Vector3 spawnPos = new Vector3(4, 0, 100);
    /// <summary>
    /// The current target position. RandomPos replaces it, and it is never the same entry twice in
    /// a row.
    /// </summary>
    Vector3 repePos = new Vector3(2, 3, 100);
    bool isRecycle;    
    List<Vector3> posList = new List<Vector3>()
    {
            new Vector3(-2, -1, 100),
            new Vector3(0, 0, 100),
            new Vector3(0, -2.5f, 100),
            new Vector3(2, 3, 100),
            new Vector3(2, -3, 100)
    };

    Tweener moveTW;
    Tweener repeTW;
    public void Init()
    {
        btnReward = GetComponent<Button>();
        imgAD = Util.GetChildControl<Image>(gameObject, "imgAD");
        txtGold = Util.GetChildControl<Text>(gameObject, "txtGold");
        rt = GetComponent<RectTransform>();
        gameObject.SetActive(false);
    }
    public void OnOpen()
    {
        btnReward.onClick.AddListener(OnBtnRewardClick);
        Send.RegisterMsg(SendType.CheckADReady, OnCheckAd);
        Send.RegisterMsg(SendType.ShowFlyBonus, OnShowFlyBonus);
    }
    public void OnClose()
    {
        btnReward.onClick.RemoveListener(OnBtnRewardClick);
        Send.UnregisterMsg(SendType.CheckADReady, OnCheckAd);
        Send.UnregisterMsg(SendType.ShowFlyBonus, OnShowFlyBonus);
    }

    private void Update()
    {
        // The isRecycle guard makes the return trip start only once per showing. Reset clears it
        // and restarts the timer.
        if (Time.time - startTime >= REWARD_DISAPPEAR_TIME && !isRecycle)
        {
            isRecycle = true;
            Recycle();
        }
    }

    #region Message call
    void OnShowFlyBonus(object[] _objs)
    {
        ShowFly();
    }
    #endregion    

    void OnCheckAd(object[] _objs)
    {
        // The button is hidden when no rewarded ad is ready.
        if (!Singleton<AdManager>.Instance.IsRewardReady())
        {
            StopAnim();
        }
    }

    public void ShowFly()
    {
        Reset();
        LogEvent();
    }
    void Reset()
    {
        txtGold.text = "+" + Singleton<BonusMgr>.Instance.GetShowFlyNum().ToRoundString();
        Util.SetActiveExten(imgAD.gameObject, false);

        // A new target is picked before the first tween, so the entry leg goes to a fresh random
        // point.
        RandomPos();
        isRecycle = false;
        transform.position = spawnPos;
        startTime = Time.time;

        dir = 1;
        SetRotation(dir);
        Util.SetActiveExten(gameObject, true);

        // A two-second entry tween. Only when it finishes does the repeating path loop begin.
        moveTW = transform.DOMove(repePos, 2, false).SetEase(Ease.InOutSine).OnComplete(()=> 
        {
            RepeMove();
        });
    }
    void RepeMove()
    {
        RandomPos();
        // The side flips on every leg. For example, target (2, 3) becomes (-2, 3) on the next leg.
        dir = -dir;
        SetRotation(dir);
        repeTW = transform.DOPath(GetMovePath(transform.position, new Vector3(dir * repePos.x, repePos.y, repePos.z), 5), ANIM_TIME, PathType.CatmullRom).SetEase(Ease.InOutSine);
        // The wait covers the 4 s path plus a 3 s pause, so a new leg starts every 7 s.
        CoMove = StartCoroutine(CoRepeMove());
    }
    void RecycleMove()
    {
        if (repeTW != null)
        {
            repeTW.Kill();
        }
        StopCoroutine(CoMove);
        // Returns over 2 s to the spawn point, mirrored to the current side. StopAnim only runs
        // after the path completes.
        repeTW = transform.DOPath(GetMovePath(transform.position, new Vector3(dir * spawnPos.x, spawnPos.y, spawnPos.z), 5), 2, PathType.CatmullRom).SetEase(Ease.InOutSine).OnComplete(()=> 
        {
            StopAnim();
        });

    }
    void Recycle()
    {
        RecycleMove();
    }
    IEnumerator CoRepeMove()
    {
        yield return new WaitForSeconds(ANIM_TIME + WAIT_TIME);
        RepeMove();
    }

    void SetRotation(int _dir)
    {
        float _time = 0.25f;
        // Tilts to -45 degrees on side 1 and back to 0 on the other side, over 0.25 s.
        float _deg = _dir == 1 ? -45 : 0;
        transform.DORotate(new Vector3(0, 0, _deg), _time).SetEase(Ease.OutSine);
    }
    void RandomPos()
    {
        Vector3 _pos = posList[UnityEngine.Random.Range(0, posList.Count)];
        // Redraws until the pick differs from the current target. The five entries are distinct,
        // so the loop ends.
        while (_pos == repePos)
        {
            _pos = posList[UnityEngine.Random.Range(0, posList.Count)];
        }
        repePos = _pos;
    }
    void StopAnim()
    {
        if (moveTW != null)
        {
            moveTW.Kill();
        }
        if (repeTW != null)
        {
            repeTW.Kill();
        }
        if (CoMove != null)
        {
            StopCoroutine(CoMove);
        }

        // Notifies listeners that the bonus cycle is over before the button is deactivated.
        Send.SendMsg(SendType.ResetFlyBonus);
        gameObject.SetActive(false);
    }
    void OnBtnRewardClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        Singleton<WindowMgr>.Instance.OpenWindow<FlyTipWindow>();
        StopAnim();
    }

    void LogEvent()
    {
    }
    /// <summary>
    /// 计算移动路径
    /// number:路径分段点的个数
    /// </summary>
    public Vector3[] GetMovePath(Vector3 StartVec, Vector3 EndVec, int number)
    {
        // Y values are scaled by 1.2 (1 + 0.1 + 0.1), while the x factor works out to 1.0.
        float _initIntervals = 1f;
        float _intervals = 0.1f;
        float _height = 0.1f;

        float _endHeight = EndVec.y;

        //高度适应
        StartVec.y *= _initIntervals + _intervals + _height;
        EndVec.y *= _initIntervals + _intervals + _height;

        StartVec.x *= _initIntervals - _intervals + _height;
        EndVec.x *= _initIntervals - _intervals + _height;

        Vector3[] _pathes = new Vector3[number];
        _pathes[0] = StartVec;

        //横坐标递增值
        float _deltaX = EndVec.x - StartVec.x;
        // Intermediate points step x by deltaX/number and jitter y around the scaled start y, up
        // on odd indices and down on even ones, with z fixed at 100. For example, start (2, 3),
        // end (-2, 3) and number 5 give a start of (2, 3.6) and x values of 1.2, 0.4 and -0.4.
        for (int i = 1; i < number; i++)
        {
            _pathes[i].x = _pathes[i - 1].x + _deltaX / number;
            //y为正弦曲线上波峰波谷的值
            _pathes[i].y = StartVec.y + GetRandomLength(i);
            _pathes[i].z = 100;
        }
        // The last point is overwritten with the exact end x, the unscaled end y and the end z.
        _pathes[number - 1] = new Vector3(EndVec.x, _endHeight, EndVec.z);
        return _pathes;
    }

    private float GetRandomLength(int i)
    {
        if (i % 2 == 0) return UnityEngine.Random.Range(-0.05f, -0.15f);
        return UnityEngine.Random.Range(0.05f, 0.15f);
    }
}

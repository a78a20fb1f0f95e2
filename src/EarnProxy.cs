/*
 * Plays a floating "+amount" popup for a pooled object. SetData resets the transform, sets the
 * text and the skin sprites, and then starts the animation. The popup rises to a fixed height over
 * one second, fading in its final part, and then returns itself to the ObjectPool.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class EarnProxy : MonoBehaviour {
    TextMeshPro txtEarn;
    private void Awake()
    {
        txtEarn = Util.GetChildControl<TextMeshPro>(gameObject, "txtEarn");
        // Replaces the initial empty list with every SpriteRenderer under this object, in
        // hierarchy order.
        spList = gameObject.GetComponentsInChildren<SpriteRenderer>().ToList();
        HideSP();
    }
    List<SpriteRenderer> spList = new List<SpriteRenderer>();
    Vector3 SpawnPos = new Vector3(-8.5f, 0.7f, 2.2f);
    float MOVE_TIME = 1;
    float END_HEIGHT = 1.3f;
    public void SetData(BigNumber num, List<int> spIDList)
    {
        // The colour and transform are reset on every use because a pooled instance arrives with
        // the alpha and position left by its previous fade and move.
        txtEarn.color = ToolMgr.HexToColor("FFC700FF");
        txtEarn.text = string.Format("+{0}",num.ToString());
        transform.localPosition = SpawnPos;
        transform.localScale = Vector3.one;
        transform.localEulerAngles = Vector3.zero;
        HideSP();
        int _offset = 0;
        // Entries of -1 are skipped, and later sprites shift down to fill the slots. For example,
        // [-1, 5, 7] puts skin_5 in slot 0 and skin_7 in slot 1. The number of entries that are
        // not -1 must not exceed the count of child sprites.
        for (int i = 0; i < spIDList.Count; i++)
        {
            int _value = spIDList[i];
            if (_value == -1)
            {
                _offset++;
            }
            else if (i-_offset >= 0)
            {
                Util.SetActiveExten(spList[i - _offset].gameObject, true);
                ToolMgr.SetSprite(spList[i-_offset], string.Format("skin_{0}", _value),"UI");

            }
        }
        MoveAndFade();
    }
    void HideSP()
    {
        for (int i = 0; i < spList.Count; i++)
        {
            Util.SetActiveExten(spList[i].gameObject, false);
        }
    }
    void MoveAndFade()
    {
        // Recycling is tied to the end of the rise, so it happens after one second.
        transform.DOLocalMoveY(END_HEIGHT, MOVE_TIME, false).OnComplete(() =>
        {
            Singleton<ObjectPool>.Instance.Recycle(gameObject, false);
        });
        StartCoroutine(CoFade());
        for (int i = 0; i < spList.Count; i++)
        {
            if (spList[i].gameObject.activeSelf)
            {
                StartCoroutine(CoFadeSP(spList[i]));
            }
        }

    }
    IEnumerator CoFade()
    {
        // Waits 0.65 s and then fades over the remaining 0.35 s, so the fade ends together with
        // the move.
        float waitTime = 0.65f;
        yield return new WaitForSeconds(waitTime);
        txtEarn.DOFade(0, MOVE_TIME - waitTime);
    }
    IEnumerator CoFadeSP(SpriteRenderer sp)
    {
        float waitTime = 0.65f;
        // The alpha is restored first because a reused sprite is still faded from its last run.
        sp.color = Color.white;
        yield return new WaitForSeconds(waitTime);
        sp.DOFade(0, MOVE_TIME - waitTime);
    }
}

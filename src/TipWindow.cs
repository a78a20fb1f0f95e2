/*
 * Pops a short text tip that scales in, holds for CLOSE_TIME seconds, then scales out and closes
 * itself. SetData may be called again while the tip is shown. OpenAnim kills both tweens and
 * restarts the wait coroutine, so each call restarts the whole timeline.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TipWindow : BaseWindowWrapper<TipWindow> {
    Text txtDes;
    RectTransform imgRT;

    Tweener openTW;
    Tweener closeTW;

    float curTime;
    Coroutine waitClose;

    const float CLOSE_TIME = 1.5f;
    const float ANIM_TIME = 0.3f;

    protected override void InitCtrl() {
        InitData();
    }

    protected override void OnOpen() {

    }

    protected override void OnClose() {
        base.OnClose();
    }

    protected override void InitMsg() {

    }

    protected override void ClearMsg() {

    }


    public void SetData(string str) {
        // InitCtrl and SetData both call InitData; the null check on txtDes keeps the lookup to
        // one pass.
        InitData();
        txtDes.text = str;
        OpenAnim();
    }

    void InitData() {
        if (txtDes == null)
        {
            imgRT = Util.GetChildControl<RectTransform>(gameObject, "Root/imgTip");
            txtDes = Util.GetChildControl<Text>(gameObject, "Root/imgTip/txtTip");
        }
    }

    IEnumerator CoDelay() {
        curTime = 0;
        // Counts scaled frame time, so the 1.5 s hold follows Time.timeScale.
        while (curTime < CLOSE_TIME)
        {
            curTime += Time.deltaTime;
            yield return null;
        }

        CloseAnim();
    }

    void OpenAnim() {
        if (closeTW != null)
        {
            closeTW.Kill();
        }

        if (openTW != null)
        {
            openTW.Kill();
        }

        imgRT.localScale = Vector3.zero;
        openTW = imgRT.DOScale(1, ANIM_TIME);

        if (waitClose != null)
        {
            StopCoroutine(waitClose);
        }
        waitClose = StartCoroutine(CoDelay());
    }

    void CloseAnim() {
        // The window closes only after the scale-out tween completes.
        closeTW = imgRT.DOScale(0, ANIM_TIME).OnComplete(() => {
            Singleton<WindowMgr>.Instance.CloseWindow<TipWindow>();
        });
    }
}

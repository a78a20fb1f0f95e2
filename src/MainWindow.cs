/*
 * Turns touches on a full-screen control image into CtrlDown, CtrlUp and CtrlDrag messages that
 * carry the raw event data, and draws the visual feedback that other code asks for through
 * messages. Those messages cover a finger trail while dragging, a click particle, and flying tip
 * icons that grow in, travel to a world position converted into UI space, shrink and return to the
 * object pool. Child panels and the tutorial click get Init once and OnOpen/OnClose on each
 * opening. The pointer listeners live only while the window is open, while the message handlers
 * stay registered from InitMsg to ClearMsg. Every frame, Update switches the speed particles on or
 * off.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class MainWindow : BaseWindowWrapper<MainWindow>
{
    private Camera uiCamera;
    private RectTransform topRT;
    private RectTransform clickRootRT;
    private RectTransform clickTrailRT;
    private List<RectTransform> tipRTList = new List<RectTransform>();
    private EventTrigger imgCtrl;
    private TopPanelProxy topPanelProxy;
    private BottomPanelProxy bottomPanelProxy;
    private TeachClick teachClick;
    private TrailRenderer clickTrail;
    private ParticleSystem psGold;
    private ParticleSystem psSpeed;
    protected override void InitCtrl()
    {
        topRT = gameObject.GetComponent<RectTransform>();
        // The camera tagged "UICamera" is the one used for every screen-to-UI conversion below, so
        // the canvas must be rendered by that camera.
        uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
        imgCtrl = Util.GetChildControl<EventTrigger>(gameObject, "Root/imgCtrl");
        clickRootRT = Util.GetChildControl<RectTransform>(gameObject, "Root/ClickRoot");
        clickTrailRT = Util.GetChildControl<RectTransform>(gameObject, "Root/ClickRoot/clickTrail");
        clickTrail = Util.GetChildControl<TrailRenderer>(gameObject, "Root/ClickRoot/clickTrail");
        teachClick = Util.GetChildControl<TeachClick>(gameObject, "Root/TeachMaskPanel/TeachClick");
        topPanelProxy = Util.GetChildControl<TopPanelProxy>(gameObject, "Root/TopPanel");
        bottomPanelProxy = Util.GetChildControl<BottomPanelProxy>(gameObject, "Root/BottomPanel");
        teachClick.Init();
        topPanelProxy.Init();
        bottomPanelProxy.Init();
        psGold = Util.GetChildControl<ParticleSystem>(gameObject, "Root/PS_Gold");
        psSpeed = Util.GetChildControl<ParticleSystem>(gameObject, "Root/PS_Speed");
        psGold.gameObject.SetActive(false);
        psSpeed.gameObject.SetActive(false);
        // The trail stays hidden until the first drag-effect message arrives.
        clickTrail.gameObject.SetActive(false);
    }
    protected override void OnOpen()
    {
        teachClick.OnOpen();
        topPanelProxy.OnOpen();
        bottomPanelProxy.OnOpen();
        Util.AddListener(imgCtrl, EventTriggerType.PointerDown, OnPointDown);
        Util.AddListener(imgCtrl, EventTriggerType.PointerUp, OnPointUp);
        Util.AddListener(imgCtrl, EventTriggerType.EndDrag, OnEndDrag);
        Util.AddListener(imgCtrl, EventTriggerType.Drag, OnDrag);
    }

    protected override void OnClose()
    {
        teachClick.OnClose();
        topPanelProxy.OnClose();
        bottomPanelProxy.OnClose();
        Util.RemoveListener(imgCtrl, EventTriggerType.PointerDown, OnPointDown);
        Util.RemoveListener(imgCtrl, EventTriggerType.PointerUp, OnPointUp);
        Util.RemoveListener(imgCtrl, EventTriggerType.EndDrag, OnEndDrag);
        Util.RemoveListener(imgCtrl, EventTriggerType.Drag, OnDrag);
        base.OnClose();
    }

    void Update()
    {
        teachClick.OnUpdate();
        // Called every frame, so the speed particles follow bonus state changes without needing
        // any message.
        SetPSActive(BonusType.Speed, psSpeed.gameObject);
    }

    protected override void InitMsg()
    {
        Send.RegisterMsg(SendType.CreateRefitTip, OnCreateRefitTip);
        Send.RegisterMsg(SendType.ShowClickEffect, OnShowClickEffect);
        Send.RegisterMsg(SendType.CreateDragEffect, OnCreateDragEffect);
    }
    protected override void ClearMsg()
    {
        Send.UnregisterMsg(SendType.CreateRefitTip, OnCreateRefitTip);
        Send.UnregisterMsg(SendType.ShowClickEffect, OnShowClickEffect);
        Send.UnregisterMsg(SendType.CreateDragEffect, OnCreateDragEffect);
    }

    private void OnCreateDragEffect(object[] _objs)
    {
        Vector2 screenPos = (Vector2)_objs[0];
        Vector2 mapPos;
        // The screen point is converted into clickRootRT's local space, the parent of the trail,
        // so the anchored position lines up under the finger.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(clickRootRT, screenPos, uiCamera, out mapPos);
        clickTrailRT.anchoredPosition = mapPos;
        if(!clickTrailRT.gameObject.activeSelf)
        {
            // Clearing before the trail is re-shown drops the points left from the previous drag;
            // otherwise a streak would join the old end point to the new touch.
            clickTrail.Clear();
            clickTrailRT.gameObject.SetActive(true);
        }
    }

    private void OnCreateRefitTip(object[] _objs)
    {
        CreateUITip((UITip)_objs[0]);
    }
    private void OnShowClickEffect(object[] _objs)
    {
        Vector2 pos = (Vector2)_objs[0];
        // The particle is parented to clickRootRT at the position given in the message.
        Singleton<ParticleMgr>.Instance.CreateParticle(ParticleType.Click, pos, clickRootRT);
    }
    private void OnEndDrag(BaseEventData arg0)
    {
        Util.SetActiveExten(clickTrailRT.gameObject,false);
    }
    private void OnPointDown(BaseEventData arg0)
    {
        Send.SendMsg(SendType.CtrlDown, arg0);
    }
    private void OnPointUp(BaseEventData arg0)
    {
        Send.SendMsg(SendType.CtrlUp, arg0);
    }
    private void OnDrag(BaseEventData arg0)
    {
        Send.SendMsg(SendType.CtrlDrag, arg0);
    }
    private void SetPSActive(BonusType type,GameObject psGO)
    {
        // The particles show if the global bonus of this type is active or if the player's click
        // top-speed boost is on; the activeSelf checks mean SetActive is called only when the
        // state actually changes.
        if(Singleton<BonusMgr>.Instance.IsGlobalUp(type)|| Singleton<PlayerMgr>.Instance.IsClickTopSpeedUp())
        {
            if(!psGO.activeSelf)
            {
                psGO.SetActive(true);
            }
        }
        else
        {
            if(psGO.activeSelf)
            {
                psGO.SetActive(false);
            }
        }
    }
    private void CreateUITip(UITip uiTip)
    {
        // The pooled object is chosen by uiTip.imgName and parented to the window itself.
        GameObject flyGO = Singleton<ObjectPool>.Instance.Get("Env",uiTip.imgName,transform);
        RectTransform refitRT = flyGO.GetComponent<RectTransform>();
        tipRTList.Add(refitRT);

        float scaleTime = 0.1f;
        // The total time is split into a 0.1 s grow-in followed by a move of totalTime - 0.1; the
        // 0.1 s shrink comes on top of that. For example, totalTime 1.0 gives 0.1 + 0.9 + 0.1 =
        // 1.1 s from spawn to recycle.
        float animTime = uiTip.totalTime - scaleTime;
        // Only tip prefabs whose name contains "imgRefit" get their sprite swapped to iconDes; the
        // others keep the sprite they already have.
        if(uiTip.imgName.Contains("imgRefit"))
        {
            ToolMgr.SetSprite(refitRT.GetComponent<Image>(), uiTip.iconDes, "UI");
        }
        // refitPos starts as a world position, is projected through the main camera, and the
        // resulting screen point is written back into uiTip before it is mapped into topRT space
        // through the UI camera.
        uiTip.refitPos = Camera.main.WorldToScreenPoint(uiTip.refitPos);
        Vector2 endPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(topRT, uiTip.refitPos, uiCamera, out endPos);

        refitRT.anchoredPosition3D = uiTip.spawnPos;
        // Scale is set to zero before activation, so the tip never appears for a frame at full
        // size.
        refitRT.localScale = Vector3.zero;
        refitRT.gameObject.SetActive(true);
        refitRT.DOScale(1, scaleTime).OnComplete(()=> {
            refitRT.DOAnchorPos(endPos, animTime).OnComplete(() =>
            {
                refitRT.DOScale(0, scaleTime).OnComplete(()=>
                {
                    // The object goes back to the pool and leaves tipRTList only after all three
                    // tweens have finished.
                    Singleton<ObjectPool>.Instance.Recycle(refitRT.gameObject);
                    tipRTList.Remove(refitRT);
                });
            });
        });
    }
}

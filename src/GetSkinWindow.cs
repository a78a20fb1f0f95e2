/*
 * Runs the claw-machine screen: it wires a drop button and two hold-to-move buttons to messages,
 * and passes open, close and per-frame calls on to the catch area's proxy. OnPreOpen spawns a
 * fresh eggs object inside the catch area before OnOpen runs, and OnClose destroys it, so each
 * opening starts from a new copy. The tutorial hand is shown on open depending on the skin
 * manager's first-catch flag and is hidden once the drop button is pressed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 娃娃机窗口
/// </summary>
public class GetSkinWindow : BaseWindowWrapper<GetSkinWindow>
{
    private Button btnDown;
    private EventTrigger btnLeft;
    private EventTrigger btnRight;
    private RectTransform eggsRT;
    private RectTransform teachHand;

    private GameObject eggs;

    private CatchRootProxy catchRootProxy;

    private GameObject eggsOrigin;

    private const string TEACH_KEY = "GetDollTeach";
    protected override void InitCtrl()
    {
        btnDown = Util.GetChildControl<Button>(gameObject, "Root/BtnDown");
        btnLeft = Util.GetChildControl<EventTrigger>(gameObject, "Root/BtnLeft");
        btnRight = Util.GetChildControl<EventTrigger>(gameObject, "Root/BtnRight");
        teachHand = Util.GetChildControl<RectTransform>(gameObject, "Root/BtnDown/hand");

        eggsRT = Util.GetChildControl<RectTransform>(gameObject, "Root/CatchRoot/eggsRoot");
        catchRootProxy = Util.GetChildControl<CatchRootProxy>(gameObject, "Root/CatchRoot");
        // The proxy is set up once here, when the controls are first fetched; OnOpen, OnClose and
        // Update then drive it on every later opening.
        catchRootProxy.Init();
    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        ShowEggs();
    }
    protected override void OnOpen()
    {
        //教程不点击关闭
        teachHand.gameObject.SetActive(!Singleton<SkinMgr>.Instance.IsFirstCatch);
        // The hand stays visible until OnBtnDownClick hides it, so it is not dismissed by clicks
        // elsewhere.
        catchRootProxy.OnOpen();
    }
    protected override void OnClose()
    {
        base.OnClose();
        catchRootProxy.OnClose();
        HideEggs();
    }
    void Update()
    {
        // The catch area has no Update of its own here; its per-frame logic advances only while
        // this window's Update runs.
        catchRootProxy.OnUpdate();
    }
    protected override void InitMsg()
    {
        btnDown.onClick.AddListener(OnBtnDownClick);
        // Press and release send separate messages, so whoever listens can keep the claw moving
        // for as long as the button is held.
        Util.AddListener(btnLeft, EventTriggerType.PointerUp, OnLeftUp);
        Util.AddListener(btnLeft, EventTriggerType.PointerDown, OnLeftDown);
        Util.AddListener(btnRight, EventTriggerType.PointerUp, OnRightUp);
        Util.AddListener(btnRight, EventTriggerType.PointerDown, OnRightDown);
    }
    protected override void ClearMsg()
    {
        btnDown.onClick.RemoveListener(OnBtnDownClick);
        Util.RemoveListener(btnLeft, EventTriggerType.PointerUp, OnLeftUp);
        Util.RemoveListener(btnLeft, EventTriggerType.PointerDown, OnLeftDown);
        Util.RemoveListener(btnRight, EventTriggerType.PointerUp, OnRightUp);
        Util.RemoveListener(btnRight, EventTriggerType.PointerDown, OnRightDown);
    }
    private void OnRightDown(BaseEventData arg0)
    {
        Send.SendMsg(SendType.CatchRightDown);
    }

    private void OnRightUp(BaseEventData arg0)
    {
        Send.SendMsg(SendType.CatchRightUp);
    }

    private void OnLeftDown(BaseEventData arg0)
    {
        Send.SendMsg(SendType.CatchLeftDown);
    }

    private void OnLeftUp(BaseEventData arg0)
    {
        Send.SendMsg(SendType.CatchLeftUp);
    }

    private void OnBtnDownClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        // Any drop hides the hand, whether or not the tutorial is still in progress.
        teachHand.gameObject.SetActive(false);
        Send.SendMsg(SendType.CatchDownClick);
    }

    private void ShowEggs()
    {
        // The template is loaded only once and kept, and later openings clone that cached object.
        if (eggsOrigin == null)
        {
            eggsOrigin = Singleton<LocalAssetMgr>.Instance.Load_Prefab("Env/eggs");
            // The template is kept inactive so that each clone also starts inactive and EggsProxy
            // can be attached before the copy is switched on.
            eggsOrigin.SetActive(false);
        }
        eggs = Object.Instantiate(eggsOrigin, eggsRT);
        Util.AddMissingComponent<EggsProxy>(eggs);
        eggs.SetActive(true);
    }
    private void HideEggs()
    {
        if(eggs != null)
        {
            // Unity's null check also reports a destroyed object as null, so a second call after a
            // destroy does nothing.
            Object.DestroyImmediate(eggs);
        }
    }
}

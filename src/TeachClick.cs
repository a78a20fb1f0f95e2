/*
 * Controls the tutorial hand that points at the stage platform while forging is stopped. Init
 * finds the hand and the UI camera and must run before OnOpen. OnOpen subscribes to the forge,
 * world, data and teach messages, and OnClose unsubscribes the same handlers. OnUpdate is driven
 * by the caller and re-checks the state every two seconds while the hand is hidden.
 */
using UnityEngine;

public class TeachClick : MonoBehaviour
{
    private RectTransform handRT;
    private RectTransform teachRT;
    private Camera uiCamera;

    private float curTime;
    private bool haveStop;

    private const float SHOW_CLICK_TIME = 2f;
    private const float POS_OFFSET = 5f;//显示教学的Y偏移

    public void Init()
    {
        teachRT = gameObject.GetComponent<RectTransform>();
        handRT = Util.GetChildControl<RectTransform>(gameObject, "hand");
        Util.SetActiveExten(handRT.gameObject, false);

        uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
    }

    public void OnOpen()
    {
        // Reads the stopped state for the current world, so a forge that was already stopped when
        // the panel opens is picked up by OnUpdate.
        haveStop = Singleton<StageMgr>.Instance.HaveStopForge(Singleton<WorldMgr>.Instance.CurWorldID);

        Send.RegisterMsg(SendType.StopForge, OnStopForge);
        Send.RegisterMsg(SendType.StartForge, OnStartForge);
        Send.RegisterMsg(SendType.WorldChange, OnWorldChange);
        Send.RegisterMsg(SendType.ShowWaitTeach, OnShowWaitTeach);
        Send.RegisterMsg(SendType.BottomDataChange, OnBottomDataChange);
        Send.RegisterMsg(SendType.RefreshForgeTeach, OnRefreshForgeTeach);
    }

    public void OnClose()
    {
        Send.UnregisterMsg(SendType.StopForge, OnStopForge);
        Send.UnregisterMsg(SendType.StartForge, OnStartForge);
        Send.UnregisterMsg(SendType.WorldChange, OnWorldChange);
        Send.UnregisterMsg(SendType.ShowWaitTeach, OnShowWaitTeach);
        Send.UnregisterMsg(SendType.BottomDataChange, OnBottomDataChange);
        Send.UnregisterMsg(SendType.RefreshForgeTeach, OnRefreshForgeTeach);
    }

    private void OnShowWaitTeach(params object[] _objs)
    {
        // Expects the stage's save key as a string in the first argument.
        string saveKey = (string)_objs[0];
        var stageItemView = Singleton<StageView>.Instance.GetStageItemView(saveKey);
        ShowTeach(stageItemView);
    }

    private void OnRefreshForgeTeach(params object[] _objs)
    {
        SetState();
    }

    private void OnBottomDataChange(params object[] _objs)
    {
        SetState();
    }

    private void OnWorldChange(params object[] _objs)
    {
        SetState();
    }

    private void SetState()
    {
        // At data level 4 or higher the hand is always hidden and the stop state is not read
        // again.
        if(Singleton<BottomDataMgr>.Instance.GetCurDatas().stageData.DataLevel >= 4)
        {
            SetTipActive(false);
            return;
        }

        haveStop = Singleton<StageMgr>.Instance.HaveStopForge(Singleton<WorldMgr>.Instance.CurWorldID);
        if (haveStop)
        {
            // This call passes no key and takes the default stage item view, unlike the keyed
            // lookup in OnShowWaitTeach.
            IStageItemView stageItemView = Singleton<StageView>.Instance.GetStageItemView();
            ShowTeach(stageItemView);
        }
        else
        {
            SetTipActive(false);
        }
    }

    public void OnUpdate()
    {
        // This runs only while the forge is stopped and the hand is hidden. Once SetState shows
        // the hand, the timer stops until the hand is hidden again.
        if (haveStop && !handRT.gameObject.activeSelf)
        {
            curTime += Time.deltaTime;
            if (curTime >= SHOW_CLICK_TIME)
            {
                SetState();
                curTime = 0;
            }
        }
    }

    private void OnStartForge(params object[] _objs)
    {
        // Starting a forge hides the hand at once and stops the OnUpdate retries.
        haveStop = false;
        SetTipActive(false);
    }

    private void OnStopForge(params object[] _objs)
    {
        haveStop = true;
        // Stopping the forge does not show the hand directly. Resetting the timer makes OnUpdate
        // call SetState about two seconds later.
        curTime = 0;
    }

    private void SetTipActive(bool show)
    {
        Util.SetActiveExten(handRT.gameObject, show);
    }

    private void ShowTeach(IStageItemView stageItemView)
    {
        if(stageItemView != null)
        {
            // The platform position is raised by POS_OFFSET on y, converted to screen space with
            // the main camera, and then mapped into teachRT's local space through the UI camera.
            Vector3 screenPT = Camera.main.WorldToScreenPoint(stageItemView.platformAnimator.transform.position + new Vector3(0, POS_OFFSET));
            Vector2 pos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(teachRT, screenPT, uiCamera, out pos);
            // The 2D point becomes a 3D anchored position with z set to 0.
            handRT.anchoredPosition3D = pos;
            SetTipActive(true);
        }
        else
        {
            Debug.LogError("stageItemView is null!");
        }
        
    }
}

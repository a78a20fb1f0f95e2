/*
 * Drives the skin button: it shows the catch countdown, or a ready label with an arrow, and opens
 * the skin window on click. It slides into view once the skin teach level is reached. Init caches
 * the components and must run before OnOpen, which places the button, shows the current time and
 * subscribes to messages; OnClose removes the same listeners.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SkinPanelProxy : MonoBehaviour
{
    private Button btnSkin;
    private Text txtDollTime;
    private RectTransform tipRT;
    private RectTransform rt;
    private TeachInfo teachInfo;
    private Tweener moveTW;
    /// <summary>
    /// X positions for the hidden and shown states; the y position comes from the device type in
    /// SetPos.
    /// </summary>
    private float hidePos = 510;
    private float showPos = 353;
    private float heighPos = -202;
    private float heighPosX = -202;
    const string TEACH_KEY = "btnDollTeach";
    const float ANIM_TIME = 0.65f;
    public void Init()
    {
        btnSkin = GetComponent<Button>();
        rt = GetComponent<RectTransform>();
        txtDollTime = Util.GetChildControl<Text>(gameObject, "TextTime");
        tipRT = Util.GetChildControl<RectTransform>(gameObject, "imgArrow");
        this.teachInfo = TeachMgr.Instance.GetTeachInfo(TeachType.Skin);
        tipRT.gameObject.SetActive(false);
    }

    public void OnOpen()
    {
        SetPos(true);
        RefreshDollTime(SkinMgr.Instance.CatchTime);
        btnSkin.onClick.AddListener(OnBtnDollClick);
        Send.RegisterMsg(SendType.BottomDataChange, OnBottomDataChange);
        Send.RegisterMsg(SendType.TeachIndexChange, OnTeachIndexChange);
        Send.RegisterMsg(SendType.CatchDollTimeChange, OnCatchDollTimeChange);
    }
    public void OnClose()
    {
        btnSkin.onClick.RemoveListener(OnBtnDollClick);
        Send.UnregisterMsg(SendType.BottomDataChange, OnBottomDataChange);
        Send.UnregisterMsg(SendType.TeachIndexChange, OnTeachIndexChange);
        Send.UnregisterMsg(SendType.CatchDollTimeChange, OnCatchDollTimeChange);
    }
    void OnBottomDataChange(object[] _objs)
    {
        int worldID = (int)_objs[0];
        DataType _dataType = (DataType)_objs[1];
        // Only a stage change on world 0 moves the button.
        if (worldID == 0 && _dataType == DataType.Stage)
        {
            SetPos();
        }
    }

    void OnTeachIndexChange(object[] _objs)
    {
    }
    void OnCatchDollTimeChange(object[] _objs)
    {
        var _time = (float)_objs[0];
        RefreshDollTime(_time);
    }
    void OnBtnDollClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        // Every click marks the skin teach as complete before the window opens.
        teachInfo.CompleteTeach();
        WindowMgr.Instance.OpenWindow<SkinWindow>();

    }

    void SetPos(bool skipAnim = false)
    {
        // If the teach level is met and the button already sits at the shown position, nothing is
        // done. Otherwise it moves there, tweened over 0.65 s unless skipAnim is set, and is
        // activated.
        float _pos = Singleton<BattleMgr>.Instance.deviceType == DeviceType.PhoneX ? heighPosX : heighPos;
        if (teachInfo.IsEnoughLevel())
        {
            if (rt.anchoredPosition == new Vector2(showPos, _pos))
                return;
            if (skipAnim)
            {
                rt.anchoredPosition = new Vector2(showPos, _pos);
            }
            else
            {
                rt.DOAnchorPos(new Vector2(showPos, _pos), ANIM_TIME);
            }
            gameObject.SetActive(true);

        }
        else
        {
            // Below the teach level the button snaps to x 510 and is deactivated.
            rt.anchoredPosition = new Vector2(hidePos, _pos);
            gameObject.SetActive(false);
        }
    }

    void RefreshDollTime(float time)
    {
        // A positive time is shown as a countdown. At 0 or below, the localized Get Skin text and
        // the arrow appear.
        txtDollTime.text = time > 0 ? ToolMgr.Format3LengthTime(time) : RefLanguage.GetValue("Get Skin");
        tipRT.gameObject.SetActive(time <= 0);
    }
}

/*
 * Implements a vibration on/off toggle button. Awake caches the button and its child images and
 * text. OnEnable redraws the toggle from SettingsMgr.OpenVibrate without animation and subscribes
 * to clicks, and OnDisable unsubscribes. A click flips the setting, redraws with animation and
 * plays the click sound. Refresh derives the label, icon, track color and knob position from the
 * setting alone.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class VibrateProxy : MonoBehaviour
{
    private string OnName = "vibrateOn";
    private string OffName = "vibrateOff";

    private string colorOn = "3CCF3CFF";
    private string colorOff = "B8D8E4FF";

    private string BtnName = "Vibrate";

    private Button btnVibrate;
    private Image imgVibrate;
    private Image imgChoose;
    private Image imgPoint;
    private Text txtDes;

    private const float MOVE_POINT_X = 20f;
    private const float ANIM_TIME = 0.25f;
    private Tweener pointTW;

    private void Awake()
    {
        btnVibrate = transform.GetComponent<Button>();
        imgVibrate = Util.GetChildControl<Image>(gameObject, "imgIcon");
        imgChoose = Util.GetChildControl<Image>(gameObject, "imgChoose");
        imgPoint = Util.GetChildControl<Image>(gameObject, "imgChoose/imgPoint");
        txtDes = Util.GetChildControl<Text>(gameObject, "txtDes");
    }

    private void OnEnable()
    {
        // Passing true places the knob without a tween, so the toggle matches the saved setting
        // when it appears.
        Refresh(true);

        // Pairs with the RemoveListener in OnDisable, so repeated enable cycles keep a single
        // handler.
        btnVibrate.onClick.AddListener(OnBtnVibrateClick);
    }

    private void OnDisable()
    {
        btnVibrate.onClick.RemoveListener(OnBtnVibrateClick);
    }

    private void OnBtnVibrateClick()
    {
        // Flips OpenVibrate. Refresh below sets the icon again from the new value.
        if (Singleton<SettingsMgr>.Instance.OpenVibrate)
        {
            Singleton<SettingsMgr>.Instance.OpenVibrate = false;
            ToolMgr.SetSprite(imgVibrate, OffName, "UI");
        }
        else
        {
            Singleton<SettingsMgr>.Instance.OpenVibrate = true;
            ToolMgr.SetSprite(imgVibrate, OnName, "UI");
        }

        // Passing false makes the knob slide to its new side over ANIM_TIME.
        Refresh(false);

        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);

    }

    private void Refresh(bool isSkipAnim)
    {
        bool bOpenVibrate = Singleton<SettingsMgr>.Instance.OpenVibrate;

        string stateValue = bOpenVibrate ? "ON" : "OFF";
        string state = RefLanguage.GetValue(stateValue);
        // The label is built from localized strings, for example the value for "Vibrate", a colon,
        // and the value for "ON" or "OFF".
        txtDes.text = string.Format("{0}: {1}", RefLanguage.GetValue(BtnName), state);

        string icon = bOpenVibrate ? OnName : OffName;
        ToolMgr.SetSprite(imgVibrate, icon, "UI");

        imgChoose.color = bOpenVibrate ? ToolMgr.HexToColor(colorOn) : ToolMgr.HexToColor(colorOff);
        // When on, the knob goes to -20 on x; when off, to +20.
        float posX = bOpenVibrate ? -MOVE_POINT_X : MOVE_POINT_X;
        // Any unfinished slide is stopped first, so a quick second click starts from the knob's
        // current position instead of racing the old tween.
        if (pointTW != null)
            pointTW.Kill();

        if (!isSkipAnim)
        {
            pointTW = imgPoint.rectTransform.DOAnchorPosX(posX, ANIM_TIME).SetEase(Ease.InQuart);
        }
        else
        {
            // The knob jumps straight to the target x and keeps its y position.
            imgPoint.rectTransform.anchoredPosition = new Vector2(posX, imgPoint.rectTransform.anchoredPosition.y);
        }
    }



}

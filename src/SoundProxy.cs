/*
 * Implements a sound on/off toggle button. Awake looks up the button and its child images and
 * text. OnEnable redraws the toggle from SettingsMgr.OpenMusic without animation and subscribes to
 * clicks. A click flips OpenMusic, redraws with animation and plays the click sound. The label,
 * icon, track color and knob position are all derived from the current setting.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SoundProxy : MonoBehaviour
{
    private string OnName = "soundOn";
    private string OffName = "soundOff";

    private string colorOn = "3CCF3CFF";
    private string colorOff = "B8D8E4FF";

    private string BtnName = "Sound";

    private Button btnSound;
    private Image imgSound;
    private Image imgChoose;
    private Image imgPoint;
    private Text txtDes;

    private const float MOVE_POINT_X = 20f;
    private const float ANIM_TIME = 0.25f;
    private Tweener pointTW;

    private void Awake()
    {
        btnSound = transform.GetComponent<Button>();
        imgSound = Util.GetChildControl<Image>(gameObject, "imgIcon");
        imgChoose = Util.GetChildControl<Image>(gameObject, "imgChoose");
        imgPoint = Util.GetChildControl<Image>(gameObject, "imgChoose/imgPoint");
        txtDes = Util.GetChildControl<Text>(gameObject, "txtDes");
    }
    private void OnEnable()
    {
        // Passing true places the knob instantly, so reopening the panel shows the current state
        // without sliding.
        Refresh(true);

        // The listener is added on enable and removed on disable, so repeated enable cycles do not
        // stack duplicate handlers.
        btnSound.onClick.AddListener(OnBtnSoundClick);
    }

    private void OnDisable()
    {
        btnSound.onClick.RemoveListener(OnBtnSoundClick);
    }

    private void OnBtnSoundClick()
    {
        if (Singleton<SettingsMgr>.Instance.OpenMusic)
        {
            Singleton<SettingsMgr>.Instance.OpenMusic = false;
        }
        else
        {
            Singleton<SettingsMgr>.Instance.OpenMusic = true;
        }
        Refresh(false);

        // The click sound plays after the toggle, so it follows the new setting; turning sound off
        // may silence it.
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
    }

    private void Refresh(bool isSkipAnim)
    {
        bool bOpenSound = Singleton<SettingsMgr>.Instance.OpenMusic;

        string stateValue = bOpenSound ? "ON" : "OFF";
        string state = RefLanguage.GetValue(stateValue);
        txtDes.text = string.Format("{0}: {1}", RefLanguage.GetValue(BtnName), state);

        string icon = bOpenSound ? OnName : OffName;
        ToolMgr.SetSprite(imgSound, icon, "UI");


        imgChoose.color = bOpenSound ? ToolMgr.HexToColor(colorOn) : ToolMgr.HexToColor(colorOff);
        // When on, the knob sits at -20 on x; when off, at +20.
        float posX = bOpenSound ? -MOVE_POINT_X : MOVE_POINT_X;
        // Any running slide is stopped first, so rapid clicks cannot leave two tweens fighting
        // over the knob.
        if (pointTW != null)
            pointTW.Kill();

        if (!isSkipAnim)
        {
            pointTW = imgPoint.rectTransform.DOAnchorPosX(posX, ANIM_TIME).SetEase(Ease.InQuart);
        }
        else
        {
            // The knob is moved instantly and its current y position is kept.
            imgPoint.rectTransform.anchoredPosition = new Vector2(posX, imgPoint.rectTransform.anchoredPosition.y);
        }
    }
}

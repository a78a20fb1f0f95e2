/*
 * Places the maskRight child for the current device type at start: Phone uses pos1, PhoneX pos2,
 * Ipad pos3, and any other type falls back to pos1.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 适配Proxy
/// </summary>
public class AdaptProxy : MonoBehaviour
{
    public RectTransform rt;
	public Vector2 pos1 = new Vector2(-433.5f, 877.1f);
    public Vector2 pos2 = new Vector2(-433.5f, 877.1f);
    public Vector2 pos3 = new Vector2(-267.3f, 544.7f);

    // Use this for initialization
    void Start()
    {
        var pos = pos1;

        switch (Singleton<BattleMgr>.Instance.deviceType)
        {
            case DeviceType.Phone:
                pos = pos1;
                break;
            case DeviceType.PhoneX:
                pos = pos2;
                break;
            case DeviceType.Ipad:
                pos = pos3;
                break;
            default:
                break;
        }


        rt = Util.GetChildControl<RectTransform>(gameObject, "maskRight");
        // Each vector packs two values: x becomes the anchored Y position and y the height, so
        // pos3 puts the mask at Y -267.3 with height 544.7.
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, pos.x);
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, pos.y);
    }

}

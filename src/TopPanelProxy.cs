/*
 * Groups five child panels found by name: head, boost, bonus, skin and accessory. Init looks them
 * all up and initializes them, and OnOpen and OnClose forward to each of them in the same fixed
 * order. Init must run first, because the fields stay unset until then.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopPanelProxy : MonoBehaviour
{
    private SkinPanelProxy skinPanelProxy;
    private HeadPanelProxy headPanelProxy;
    private BoostPanelProxy boostPanelProxy;
    private BonusPanelProxy bonusPanelProxy;
    private AccessoryPanelProxy accessoryPanelProxy;

    public void Init()
    {
        headPanelProxy = Util.GetChildControl<HeadPanelProxy>(gameObject, "Head");
        boostPanelProxy = Util.GetChildControl<BoostPanelProxy>(gameObject, "Boost");
        bonusPanelProxy = Util.GetChildControl<BonusPanelProxy>(gameObject, "Bonus");
        skinPanelProxy = Util.GetChildControl<SkinPanelProxy>(gameObject, "btnSkin");
        accessoryPanelProxy = Util.GetChildControl<AccessoryPanelProxy>(gameObject, "accessory");

        // Initialization starts only after all five lookups are done, so each panel exists before
        // any Init call.
        skinPanelProxy.Init();
        headPanelProxy.Init();
        boostPanelProxy.Init();
        bonusPanelProxy.Init();
        accessoryPanelProxy.Init();
    }

    public void OnOpen()
    {
        skinPanelProxy.OnOpen();
        headPanelProxy.OnOpen();
        boostPanelProxy.OnOpen();
        bonusPanelProxy.OnOpen();
        accessoryPanelProxy.OnOpen();
    }

    public void OnClose()
    {
        skinPanelProxy.OnClose();
        headPanelProxy.OnClose();
        boostPanelProxy.OnClose();
        bonusPanelProxy.OnClose();
        accessoryPanelProxy.OnClose();
    }
}

/*
 * Base for a per-world upgradable factory stat. The constructor stores the world ID and then calls
 * the subclass's InitData, which sets the level cap, base cost, attribute growth and save key and
 * loads the saved level. Cost grows with the cube of the next level and by a factor of 1000 per
 * world. A purchase through TryUpgrade spends gold, raises and saves the level, and broadcasts
 * BottomDataChange.
 */
using UnityEngine;

public abstract class BottomDataInfo
{
    #region 初始化属性
    protected abstract void InitData();
    /// <summary>
    /// 工厂名称描述
    /// </summary>
    public string StrDes { get; protected set; }
    /// <summary>
    /// 图标
    /// </summary>
    public Sprite SpIcon { get; protected set; }
    /// <summary>
    /// 世界ID
    /// </summary>
    public int WorldID { get; protected set; }
    public DataType DataType { get; protected set; }
    #endregion

    /// <summary>
    /// 最大上限
    /// </summary>
    protected int maxLevel;

    /// <summary>
    /// 默认花费
    /// </summary>
    protected double defaultCost;
    /// <summary>
    /// 默认属性
    /// </summary>
    protected float defaultAttribute;
    /// <summary>
    /// 每级属性加成
    /// </summary>
    protected float addAttribute;
    protected float costExponent = 3f;        // 花费价格系数

    // 当前等级
    public int m_dataLevel = 0;
    /// <summary>
    /// Assigning through this property also saves the level. InitData writes m_dataLevel directly,
    /// so loading doesn't write the value back.
    /// </summary>
    public int DataLevel {
        get {
            return m_dataLevel;
        }

        protected set {
            m_dataLevel = value;
            LocalSave.SetInt(SaveKey(), value);
        }
    }

    protected const float STATION_COST_MUL = 1000;                // 每世界花费倍数
    protected string saveKey = "BottomDataInfo";

    protected string eventLogName = "bottom";
    protected string desLogName = "";

    public BottomDataInfo(int _worldID) {
        WorldID = _worldID;

        // Runs before any subclass constructor body, so overrides must set everything they need in
        // InitData rather than in their constructors.
        InitData();
    }

    /// <summary>
    /// The key is saveKey with the world ID appended, e.g. BottomSpeedData2 for world 2, the same
    /// key InitData reads.
    /// </summary>
    private string SaveKey() {
        return saveKey + WorldID;
    }

    public virtual float GetAttribute() {
        // Linear growth, e.g. Speed at level 10 gives 1 + 0.05 × 10 = 1.5.
        return defaultAttribute + addAttribute * DataLevel;
    }

    public virtual float GetDefaultAttribute() {
        return defaultAttribute;
    }

    public string GetCostDes() {
        if (!IsMax())
            return "$" + GetCost().ToRoundString();

        return RefLanguage.GetValue("Max");
    }

    public abstract string GetAttributeDes();

    /// <summary>
    /// Cost = defaultCost × (level+1)^costExponent × 1000^WorldID; speed level 1 in world 0 costs 110 ×
    /// 8 = 880.
    /// </summary>
    public virtual BigNumber GetCost() {
        float levelMul = Mathf.Pow((DataLevel + 1), costExponent);
        // World multiplier, e.g. a level-0 Speed upgrade in world 1 costs 110 × 1 × 1000 = 110000.
        double worldMul = ToolMgr.Pow(STATION_COST_MUL, WorldID);
        BigNumber cost = new BigNumber(defaultCost);
        cost.Times(levelMul).Times(worldMul);
        return cost;
    }

    public float GetDefaultValue() {
        return defaultAttribute;
    }

    public virtual bool CanUpgrade() {
        if (IsMax()) {
            return false;
        }

        // Needs at least the cost in gold.
        return Singleton<CurrencyMgr>.Instance.CurrentGold.IsBiggerThan(GetCost());
    }

    public bool IsMax() {
        // The cap is inclusive, so Price reaches max after 30 purchases from level 0.
        return DataLevel >= maxLevel;
    }

    public float GetMaxValue() {
        return defaultAttribute + maxLevel * addAttribute;
    }

    public void TryUpgrade() {
        // Only the world currently played can upgrade; calls for other worlds do nothing.
        if (Singleton<WorldMgr>.Instance.CurWorldID != WorldID) {
            return;
        }

        if (CanUpgrade()) {
            Unlock();
            Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Cost);
        }
    }

    /// <summary>
    /// Makes no gold or cap check of its own; TryUpgrade checks CanUpgrade before calling it.
    /// </summary>
    public virtual void Unlock() {
        Singleton<CurrencyMgr>.Instance.MinusGold(GetCost(), GoldType.Gold);
        Singleton<SettingsMgr>.Instance.PlayVibrate();

        // The increment goes through the setter, so the new level is saved at once.
        DataLevel++;

        Singleton<SettingsMgr>.Instance.PlayVibrate();

        Send.SendMsg(SendType.BottomDataChange, WorldID, this.DataType);

        string eventName = string.Format("{0}_upgrade_purchased", eventLogName);
        // The analytics label uses a 1-based world number, e.g. price_1 for world 0, with the new
        // level as the value.
        Singleton<GameAnalytics>.Instance.Log_Event(eventName, DataLevel, desLogName + "_" + (WorldID + 1));
    }
}

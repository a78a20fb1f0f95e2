/*
 * Shows a BigNumber after a prefix and counts it up toward a new target frame by frame. SetTarget
 * either snaps to the value or stores it for Update, which raises the number, clamps it and
 * rewrites the text each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class BigNumAnimText : Text
{
    private string headStr = "";
    private float showMoneyAddLerpRatio = 0.05f;
    private BigNumber curValue = new BigNumber();
    private BigNumber targetValue = new BigNumber();
    private BigNumber showValue = new BigNumber();
    private BigNumber lastValue = new BigNumber();


    /// <summary>
    /// Starts true and is set again on disable, so the first target after showing snaps instead of
    /// counting up.
    /// </summary>
    private bool skipAnim = true;
    protected override void OnDisable()
    {
        base.OnDisable();
        skipAnim = true;
    }
    public void SetHeadStr(string _headStr)
    {
        headStr = _headStr;
    }
    private BigNumber skipNumLimit = new BigNumber(3);
    public void SetTarget(BigNumber _targetValue)
    {
        // Decreases and rises of at most 3 are not animated.
        if (_targetValue <= curValue || (_targetValue - curValue) <= skipNumLimit)
        {
            skipAnim = true;
        }
        if (skipAnim)
        {
            lastValue.SetNumber(_targetValue);
            curValue.SetNumber(_targetValue);
            targetValue.SetNumber(_targetValue);
            skipAnim = false;
            Texthandle();
            return;
        }
        lastValue.SetNumber(curValue);
        targetValue = _targetValue;
    }

    void Update()
    {
        if (curValue >= targetValue || skipAnim)
        {
            curValue.SetNumber(targetValue);
        }
        else
        {
            // The step is a share of the target, not of the gap: from 0 to 100, each frame adds 5,
            // so the count arrives in 20 frames.
            curValue += targetValue * showMoneyAddLerpRatio;
            if (curValue > targetValue)
            {
                curValue.SetNumber(targetValue);
            }
        }
        Texthandle();
    }
    void Texthandle()
    {
        text = headStr + curValue.ToRoundString();
    }
}

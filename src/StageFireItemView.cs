/*
 * Fire stages use the sharpen stage view unchanged.
 */
using UnityEngine;
public class StageFireItemView : StageSharpenItemView
{
    public StageFireItemView()
    { 
    }
}

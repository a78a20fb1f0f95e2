/*
 * Loads five egg sprites once in Awake. Every time the object is enabled, each Image on it and its
 * children gets an independent random pick from them, so repeats are possible.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 随机显示五类小玩具
/// </summary>
public class EggsProxy : MonoBehaviour
{
    /// <summary>
    /// 蛋的数量
    /// </summary>
    private const int EGGS_COUNT = 5;

    private List<Sprite> eggsSP = new List<Sprite>();

    private void Awake()
    {
        for (int i = 0; i < EGGS_COUNT; i++)
        {
            eggsSP.Add(Singleton<LocalAssetMgr>.Instance.Load_UISprite("UI","egg_0"+i));
        }
    }

    private void OnEnable()
    {
        foreach (var image in gameObject.transform.GetComponentsInChildren<Image>())
        {
            int index = Random.Range(0, EGGS_COUNT);
            image.sprite = eggsSP[index];
        }
    }
}

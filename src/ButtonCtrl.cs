/*
 * Empty click handlers for the more, rate, privacy and rank buttons; clicking them does nothing.
 */
using UnityEngine;

public class ButtonCtrl : MonoBehaviour
{
    public void OnMoreClick(){
    }

    public void OnRateClick(){
    }

    public void OnPrivacyClick() {
    }

    public void OnRankClick() {
    }
}

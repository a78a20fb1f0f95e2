/*
 * Declares a MonoBehaviour whose Start and Update methods are both empty.
 */
using UnityEngine;

public class HandSwordProxy : MonoBehaviour {

	void Start () {
    }
    void Update () {
    }
}

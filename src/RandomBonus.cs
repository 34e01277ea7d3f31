/*
 * Shows one randomly chosen entry of value, formatted with thousands separators, in a child
 * GUIText at start.
 */
using System;
using UnityEngine;

public class RandomBonus : MonoBehaviour {
    public int[] value = {100, 200, 300};
    private GUIText guiText;

    void Start () {
        guiText = gameObject.GetComponentInChildren<GUIText>();
        if (guiText != null) {
            guiText.text = value[UnityEngine.Random.Range(0, value.Length)].ToString("n0");
        }
    }
}

/*
 * Each Escape press raises pressedEvent if anything listens, then disables Update for 0.5 seconds.
 * The coroutine keeps running while the component is disabled and turns it back on, so repeat
 * presses in that window are ignored.
 */
using UnityEngine;
using System;
using System.Collections;

public class AndroidBackButton : MonoBehaviour {

    public static event Action pressedEvent;
    private const float TAP_COOLDOWN = 0.5f;

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape) && pressedEvent != null) {
            enabled = false;
            pressedEvent();
            StartCoroutine(cooldownWait(TAP_COOLDOWN));
        }
    }

    private IEnumerator cooldownWait(float _delay) {
        yield return new WaitForSeconds(_delay);
        enabled = true;
    }
}

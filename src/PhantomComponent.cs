/*
 * Runs a one-time peek: a random long laugh and the "PhantomAnimation" clip at 0.8 speed, then a
 * timed sequence that stops any iTween on the object, and finally destroys the GameObject after
 * 0.3 + 0.5 + clip length + 1.0 seconds.
 */
using UnityEngine;
using System.Collections;

public class PhantomComponent : MonoBehaviour
{
    private const float initialDelay = 0.3f;
    private const float perDirectionMoveTime = 1.0f;

    /// <summary>
    /// Reached through SendMessage("peek") from PhantomEntityLogic.initialize on the newly created
    /// copy.
    /// </summary>
    public void peek()
    {
        BattleScene.playRandomPhantomLongLaugh();
        StartCoroutine(peekCoroutine());
    }

    public IEnumerator peekCoroutine()
    {
        animation["PhantomAnimation"].speed = 0.8f;
        animation.Play(animation["PhantomAnimation"].name);
        yield return new WaitForSeconds(initialDelay);

        yield return new WaitForSeconds(0.5f);
        iTween.Stop(gameObject);

        yield return new WaitForSeconds(animation["PhantomAnimation"].length);

        returnFromPeeking();
        yield return new WaitForSeconds(perDirectionMoveTime);
        Destroy(gameObject);
    }

    public void returnFromPeeking()
    {
    }
}

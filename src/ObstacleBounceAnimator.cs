/*
 * Plays the Animator's "Bounce" trigger each time the linked ObstacleLogic raises isHitEvent.
 * ObstacleLogic.spawn links it after the model is created, and OnDestroy unsubscribes it again.
 */
using UnityEngine;

public class ObstacleBounceAnimator : MonoBehaviour
{
    private ObstacleLogic myObstacle;
    private Animator myAnimator;

    private void Awake()
    {
        myAnimator = gameObject.GetComponent<Animator>();
    }

    public void setObstacle(ObstacleLogic _obstacle)
    {
        myObstacle = _obstacle;
        // Removing the handler before adding it keeps a single subscription if setObstacle is
        // called twice.
        myObstacle.isHitEvent -= bounce;
        myObstacle.isHitEvent += bounce;
    }

    private void bounce()
    {
        if (myAnimator == null)
        {
            return;
        }
        myAnimator.SetTrigger("Bounce");
    }

    private void OnDestroy()
    {
        if (myObstacle != null)
        {
            myObstacle.isHitEvent -= bounce;
        }
        myObstacle = null;
        myAnimator = null;
    }
}

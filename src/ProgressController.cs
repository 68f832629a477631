/*
 * Raises the object's y from -10 to targetPositionY over a given time. Pause and Resume hold the
 * motion without counting the paused time, and Reset drops the object back to -10 and stops any
 * transition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProgressController : MonoBehaviour 
{
    /// <summary>
    /// Never assigned here, so it keeps the default of 0.
    /// </summary>
    private float targetPositionY;
    private float resetPositionY = -10.0f;
    private bool isSuspended;

    public void Reset() {
        Vector3 position = transform.position;
        transform.position = new Vector3(position.x, resetPositionY, position.z);
        // Stops a running transition so it cannot keep moving the object after the reset.
        StopAllCoroutines();
        isSuspended = false;
    }

    public void Pause() {
        isSuspended = true;
    }

    public void Resume() {
        isSuspended = false;
    }

    // start a transition from negative to zero in given time
    public void StartTransition(float givenTime) {
        StartCoroutine(StartTransitionCoroutine(givenTime));
    }

    private IEnumerator StartTransitionCoroutine(float givenTime) {
        float elapsedTimeSinceTransitionStart = 0;
        // Constant speed over the distance: a givenTime of 2 gives (0 - -10) / 2 = 5 units per
        // second.
        float transitionSpeed = (targetPositionY - resetPositionY) / givenTime;

        yield return null;

        // Checked after every frame, so a paused transition neither moves nor advances its elapsed
        // time.
        while (isSuspended) {
            yield return null;
        }

        elapsedTimeSinceTransitionStart += Time.deltaTime;

        while (elapsedTimeSinceTransitionStart < givenTime) {
            Vector3 position = transform.position;
            position.y += transitionSpeed * Time.deltaTime;
            transform.position = position;

            yield return null;

            while (isSuspended) {
                yield return null;
            }
            
            elapsedTimeSinceTransitionStart += Time.deltaTime;
        }

        // Snaps to the target, since frame steps only roughly match the distance.
        Vector3 lastPosition = transform.position;
        lastPosition.y = targetPositionY;
        transform.position = lastPosition;
    }
}

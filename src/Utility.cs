/*
 * Turns touches into 2D physics hits. The hit finders scan touches in order, consider only touches
 * in the Began phase and return the first collider object hit, or null. FindRayCastHit2D converts
 * the screen point to world space and casts a ray forward from the camera's depth.
 * FindTouchWithFingerId looks up a touch by finger id.
 */
using UnityEngine;

public static class Utility
{
    public static GameObject FindHitGameObjectWithTag(Camera camera, string tag)
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            if (touch.phase == TouchPhase.Began)
            {
                // A began touch whose hit lacks the tag does not end the search; later touches are
                // still checked.
                RaycastHit2D raycastHit = FindRayCastHit2D(camera, touch.position);
                if (raycastHit.collider != null && raycastHit.collider.gameObject.CompareTag(tag))
                {
                    return raycastHit.collider.gameObject;
                }
            }
        }
        return null;
    }

    public static GameObject FindHitGameObject(Camera camera)
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            if (touch.phase == TouchPhase.Began)
            {
                RaycastHit2D raycastHit = FindRayCastHit2D(camera, touch.position);
                if (raycastHit.collider != null)
                {
                    return raycastHit.collider.gameObject;
                }
            }
        }
        return null;
    }

    public static RaycastHit2D FindRayCastHit2D(Camera camera, Vector2 screenPosition)
    {
        Vector2 vectorInWorld = ScreenToWorldPoint2D(camera, screenPosition);
        // The ray starts at the camera's z and points along +z into the scene.
        Ray ray = new Ray(new Vector3(vectorInWorld.x, vectorInWorld.y, camera.transform.position.z), Vector3.forward);
        return Physics2D.GetRayIntersection(ray);
    }

    /// <summary>
    /// The found touch is written to touchRes[0], so the array needs at least one slot; on false it
    /// is left unchanged.
    /// </summary>
    public static bool FindTouchWithFingerId(int id, Touch[] touchRes)
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            if (touch.fingerId == id)
            {
                touchRes[0] = touch;
                return true;
            }
        }

        return false;
    }

    public static Vector2 ScreenToWorldPoint2D(Camera camera, Vector2 screenPosition)
    {
        Vector3 vectorInWorld = camera.ScreenToWorldPoint(screenPosition);
        // Only x and y of the world point are kept.
        return new Vector2(vectorInWorld.x, vectorInWorld.y);
    }
}

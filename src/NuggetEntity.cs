/*
 * Wraps one sprite object for callers that move it, set its velocity through its Rigidbody2D, swap
 * its sprite, colour and id, and drive its Solved and Finish animator triggers.
 */
using UnityEngine;

public class NuggetEntity : MonoBehaviour, IIdentity {
    private int id;

    // renderer and animator are debug public
    public SpriteRenderer renderer;
    public Animator animator;

    private Rigidbody2D rb2d;

    void Awake()
    {
        rb2d = GetComponent<Rigidbody2D>();
    }

    public void SetAnimationSpeed(float speed)
    {
        animator.speed = speed;
    }

    public float GetPositionX()
    {
        return transform.position.x;
    }

    public void SetPositionX(float positionX)
    {
        // Writes a Vector2, so the object's z becomes 0; Reposition does the same.
        transform.position = new Vector2(positionX, transform.position.y);
    }

    public void Reposition(Vector2 position)
    {
        transform.position = position;
    }

    public void ChangeSpriteAndId(Sprite newSprite, int newId)
    {
        renderer.sprite = newSprite;
        // The id travels with the sprite, so callers set both at once.
        id = newId;
    }

    public void ChangeSpriteAndColorAndId(Sprite newSprite, Color newColor, int newId)
    {
        renderer.sprite = newSprite;
        renderer.color = newColor;
        id = newId;
    }

    public void ChangeVelocity(Vector2 velocity)
    {
        rb2d.velocity = velocity;
    }

    public Vector2 GetVelocity()
    {
        return rb2d.velocity;
    }

    public int GetId()
    {
        return id;
    }

    public void StartSolvedAnimation()
    {
        animator.SetTrigger("Solved");
    }

    public void ResetAnimation()
    {
        // Clears any pending Solved trigger before firing Finish, so a queued Solved cannot play
        // after the reset.
        animator.ResetTrigger("Solved");
        animator.SetTrigger("Finish");
    }
}

using UnityEngine;

/// <summary>
/// One digit of a number drawn with sprites; the prefab holds the ten digit sprites, indexed by
/// value.
/// </summary>
public class DigitController : MonoBehaviour
{
    public Sprite[] numSprites;

    private SpriteRenderer spriteRenderer;
    private Animator animator;

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Hides only the sprite, so a hidden digit keeps its value and object for when it shows again.
    /// </summary>
    public void SetVisible(bool visible)
    {
        spriteRenderer.enabled = visible;
    }

    public void SetNum(int num)
    {
        SetNum(num, false);
    }

    public void SetNum(int num, bool animate)
    {
        spriteRenderer.sprite = numSprites[num];
        if (animate)
        {
            TriggerAnimation();
        }
    }

    public void TriggerAnimation()
    {
        animator.SetTrigger("Change");
    }
}

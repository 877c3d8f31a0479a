/*
 * Image subclass that shows a digit sprite given by ImageNumberTimer and reports how far the timer
 * should advance past it. Setting a sprite resizes the rect to the sprite's pixel width, and the
 * resize is skipped when the width has not changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class NumberImage : Image
{
    private ImageNumberTimer.SpriteNumber cachedSpriteNumber = null;

    /// <summary>
    /// -1 matches no real sprite width, so the first sprite set always resizes.
    /// </summary>
    private float lastSetWidth = -1f;

    public void SetSpriteNumber(ImageNumberTimer.SpriteNumber spriteNumber)
    {
        if (spriteNumber == null)
        {
            return;
        }

        sprite = spriteNumber.sprite;
        cachedSpriteNumber = spriteNumber;
        float spriteWidth = spriteNumber.sprite.rect.width;
        if (lastSetWidth == spriteWidth)
        {
            return;
        }

        rectTransform.sizeDelta = new Vector2(spriteNumber.sprite.rect.width, rectTransform.sizeDelta.y);
        lastSetWidth = spriteWidth;
    }

    public float GetLayoutWidth()
    {
        if (cachedSpriteNumber == null)
        {
            // Until a sprite number has been set, the rect's current width serves as the layout
            // width.
            return rectTransform.sizeDelta.x;
        }

        return cachedSpriteNumber.layoutWidth;
    }
}

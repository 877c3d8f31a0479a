/*
 * Draws a signed time as minutes, seconds and hundredths, using one sprite image per digit.
 * SetToTime splits the absolute time into six decimal digits and looks up each digit's configured
 * sprite through a lazily filled dictionary. It hands each sprite to its NumberImage, then
 * RecalculateBounds lays out the images in timerImages from left to right by their layout widths.
 * The quote and dot separator images get their fixed sprites once in Awake. Any digit slot left
 * unassigned is skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;

public class ImageNumberTimer : MonoBehaviour
{
    /// <summary>
    /// Pairs a digit value with its sprite and the horizontal advance used for layout, which can
    /// differ from the sprite's pixel width.
    /// </summary>
    [Serializable]
    public class SpriteNumber
    {
        public Sprite sprite;
        public float layoutWidth;
        public int number;
    }

    // Numbers and symbols
    [SerializeField] private SpriteNumber quoteSprite;
    [SerializeField] private SpriteNumber dotSprite;
    [SerializeField] private SpriteNumber[] spriteNumbers;

    [Header("Timer images")]
    [SerializeField] private NumberImage negativeImage;
    [SerializeField] private NumberImage timerMillisecond;
    [SerializeField] private NumberImage timerMillisecondTenth;
    [SerializeField] private NumberImage timerSecond;
    [SerializeField] private NumberImage timerSecondTenth;
    [SerializeField] private NumberImage timerMinute;
    [SerializeField] private NumberImage timerMinuteTenth;

    [Header("Timer images ( Quotes & Dots )")]
    [SerializeField] private NumberImage quoteImage;
    [SerializeField] private NumberImage dotImage;
    [SerializeField] private NumberImage[] timerImages;

    // Cache the number sprites for faster access.
    private Dictionary<int, SpriteNumber> cachedSpriteNumbers = new Dictionary<int, SpriteNumber>();

    private void Awake()
    {
        if (quoteImage != null && quoteSprite != null)
        {
            quoteImage.SetSpriteNumber(quoteSprite);
        }

        if (dotImage != null && dotSprite != null)
        {
            dotImage.SetSpriteNumber(dotSprite);
        }
    }

    /// <summary>
    /// Linear search on a cache miss. Only hits are stored, so a number with no entry is searched
    /// again on every call and returns null. NumberImage ignores null, so that digit keeps its
    /// previous sprite.
    /// </summary>
    private SpriteNumber GetSpriteNumber(int number)
    {
        SpriteNumber spriteNumber = null;
        if (!cachedSpriteNumbers.TryGetValue(number, out spriteNumber))
        {
            for (int i = 0; i < spriteNumbers.Length; i++)
            {
                SpriteNumber spriteNum = spriteNumbers[i];
                if (spriteNum == null)
                {
                    continue;
                }

                if (spriteNum.number == number)
                {
                    spriteNumber = spriteNum;
                    // The first matching entry wins if several share a number.
                    cachedSpriteNumbers.Add(number, spriteNum);
                    break;
                }
            }
        }

        return spriteNumber;
    }

    public void SetToTime(float timeInSeconds)
    {
        if (negativeImage != null)
        {
            negativeImage.gameObject.SetActive(timeInSeconds < 0f);
        }

        // The sign is shown only through negativeImage, and the digits are built from the absolute
        // value.
        if (timeInSeconds < 0f)
        {
            timeInSeconds = -timeInSeconds;
        }

        // Example: 125.678 gives 2 minutes, (int)125.678 % 60 = 5 seconds, and (int)12567.8 % 100
        // = 67, so the digits are 0,2 : 0,5 . 6,7.
        int minutes = (int) (timeInSeconds / 60);
        int seconds = (int) timeInSeconds % 60;
        int milliseconds = (int) (timeInSeconds * 100) % 100;

        if (milliseconds < 0)
        {
            milliseconds = 0;
        }

        // From 100 minutes upward the tens value is 10 or more, which shows only if spriteNumbers
        // has an entry with that number.
        int minutesTenths = minutes / 10;
        int minutesOnes = minutes % 10;
        int secondsTenths = seconds / 10;
        int secondsOnes = seconds % 10;
        int millisecondsTenths = milliseconds / 10;
        int millisecondsOnes = milliseconds % 10;

        if (timerMinuteTenth != null)
        {
            timerMinuteTenth.SetSpriteNumber(GetSpriteNumber(minutesTenths));
        }

        if (timerMinute != null)
        {
            timerMinute.SetSpriteNumber(GetSpriteNumber(minutesOnes));
        }

        if (timerSecondTenth != null)
        {
            timerSecondTenth.SetSpriteNumber(GetSpriteNumber(secondsTenths));
        }

        if (timerSecond != null)
        {
            timerSecond.SetSpriteNumber(GetSpriteNumber(secondsOnes));
        }

        if (timerMillisecondTenth != null)
        {
            timerMillisecondTenth.SetSpriteNumber(GetSpriteNumber(millisecondsTenths));
        }

        if (timerMillisecond != null)
        {
            timerMillisecond.SetSpriteNumber(GetSpriteNumber(millisecondsOnes));
        }

        // Layout is redone after every update because each digit can have its own layout width.
        RecalculateBounds();
    }

    /// <summary>
    /// Places each entry at the running sum of the widths before it, starting from anchored (0,0),
    /// so the array order is the on-screen order.
    /// </summary>
    public void RecalculateBounds()
    {
        if (timerImages == null)
        {
            return;
        }

        Vector3 nextPosition = Vector3.zero;
        for (int i = 0; i < timerImages.Length; i++)
        {
            NumberImage numImage = timerImages[i];
            numImage.rectTransform.anchoredPosition = nextPosition;
            nextPosition.x += numImage.GetLayoutWidth();
        }
    }
}

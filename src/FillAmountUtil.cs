using UnityEngine;

/// <summary>
/// FillAmountUtil.
/// </summary>
public static class FillAmountUtil {
    //#############################################################################
    //################################################# PUBLIC STATIC FUNCTIONS ###
    //#############################################################################

    /// <summary>
    /// Offsets the fill amount so that a normalized fill amount fits into an actual max value.
    /// </summary>
    /// <returns>The fill amount.</returns>
    /// <param name="normalizedFillAmount">Normalized fill amount.</param>
    /// <param name="actualMaxValue">Actual max value.</param>
    public static float OffsetFillAmount(float normalizedFillAmount, float actualMaxValue)
    {
        // Work out unused amount
        var unusedAmount = 1.0f - actualMaxValue;

        // Substract space on the left side
        normalizedFillAmount *= (1.0f - unusedAmount);

        // Add space on the right side
        normalizedFillAmount += unusedAmount;

        // Return result
        return normalizedFillAmount;
    }
}

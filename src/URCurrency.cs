/// <summary>
/// Serializable for UR logging.
/// </summary>
[System.Serializable]
public struct URCurrency
{
    #region Variables
    /// <summary>
    /// TypeEnum compares this string exactly and case-sensitively, so a value such as "Gold"
    /// resolves to None.
    /// </summary>
    public string Type;
    public int Amount;
    #endregion

    #region Constructors
    public URCurrency(string Type, int Amount)
    {
        this.Type = Type;
        this.Amount = Amount;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Converts the stored string key into CurrencyType; the singular key "diamond" maps to
    /// Diamonds.
    /// </summary>
    public CurrencyType TypeEnum
    {
        get
        {
            if (Type == "gold")
            {
                return CurrencyType.Gold;
            }
            else if (Type == "diamond")
            {
                return CurrencyType.Diamonds;
            }
            else if (Type == "xp")
            {
                return CurrencyType.XP;
            }
            else
            {
                // Any unmatched string, including null, yields None rather than throwing.
                return CurrencyType.None;
            }
        }
    }
    #endregion
}

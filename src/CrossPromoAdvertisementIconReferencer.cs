/*
 * Holds the cross-promo icon sprites in one prefab and exposes them through static properties
 * backed by a lazily created singleton. The first property read loads the prefab from shared
 * resources and instantiates it. The copy's Awake registers itself as the instance, and any later
 * copy destroys itself.
 */
#region USING_STATEMENTS
using UnityEngine;
#endregion

/// <summary>
/// Provides references to cross game promo icon images.
/// </summary>
public class CrossPromoAdvertisementIconReferencer : MonoBehaviour
{
    #region STATIC_MEMBERS

    public const string REFERENCER_FILENAME = "GUI/Referencers/CrossPromoIconReferencer";
    public static CrossPromoAdvertisementIconReferencer prefab;
    private static CrossPromoAdvertisementIconReferencer instance;
    #endregion

    #region SERIALIZED_MEMBERS

    [SerializeField]
    private Sprite trollFaceQuestIcon;
    [SerializeField]
    private Sprite uphillSlideJump;
    [SerializeField]
    private Sprite myDolphinShowIcon;
    [SerializeField]
    private Sprite thrillRushIcon;
    [SerializeField]
    private Sprite originalIcon;
    /// <summary>
    /// Lets this field load values that were saved under the name given in the attribute.
    /// </summary>
    [SerializeField]
    [UnityEngine.Serialization.FormerlySerializedAs("newyorkIcon")]
    private Sprite usaIcon;
    [SerializeField]
    private Sprite bombItIcon;
    #endregion

    #region PROPERTIES

    public static CrossPromoAdvertisementIconReferencer Instance
    {
        get
        {
            // Instantiate runs the new active object's Awake before returning, and that Awake sets
            // instance, so the getter returns the copy and not the loaded asset.
            if (instance == null)
            {
                CrossPromoAdvertisementIconReferencer loaded = URResources.Load<CrossPromoAdvertisementIconReferencer>(ResourceType.SHARED, REFERENCER_FILENAME);
                Instantiate(loaded);
            }
            return instance;
        }
    }

    public static Sprite TrollFaceQuestIcon
    {
        get
        {
            return Instance.trollFaceQuestIcon;
        }
    }
    public static Sprite UphillSlideJump
    {
        get
        {
            return Instance.uphillSlideJump;
        }
    }
    public static Sprite MyDolphinShowIcon
    {
        get
        {
            return Instance.myDolphinShowIcon;
        }
    }
    public static Sprite ThrillRushIcon
    {
        get
        {
            return Instance.thrillRushIcon;
        }
    }
    public static Sprite OriginalIcon
    {
        get
        {
            return Instance.originalIcon;
        }
    }
    public static Sprite UsaIcon
    {
        get
        {
            return Instance.usaIcon;
        }
    }
    public static Sprite BombItIcon
    {
        get
        {
            return Instance.bombItIcon;
        }
    }
    #endregion // PROPERTIES

    private void Awake()
    {
        // A second copy, whether placed in a scene or instantiated again, destroys its GameObject
        // and leaves the first instance in place.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }
}

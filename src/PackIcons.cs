// Pack art by pack: the banner and the thumbnail sprite under Resources (GUI/Packs/Banners/<pack identifier>,
// GUI/Packs/Thumbs/<pack identifier>), and the pack's shading material for an image.
using UnityEngine;
using UnityEngine.UI;

public class PackIcons
{
    private const string BannerFolder = "GUI/Packs/Banners/";
    private const string ThumbFolder = "GUI/Packs/Thumbs/";

    private static readonly PackIcons instance = new PackIcons();

    public static PackIcons GetInstance()
    {
        return instance;
    }

    public Sprite GetSpriteBannerByPackId(DataIAPPack pack)
    {
        return pack != null ? Resources.Load<Sprite>(BannerFolder + pack.identifier) : null;
    }

    public Sprite GetSpriteThumbByPack(DataIAPPack pack)
    {
        return pack != null ? Resources.Load<Sprite>(ThumbFolder + pack.identifier) : null;
    }

    public Image UpdateMaterialOfImageWithPack(Image image, DataIAPPack pack)
    {
        if (image != null && pack != null)
        {
            image.material = pack.shadingType.GetMaterial();
        }
        return image;
    }
}

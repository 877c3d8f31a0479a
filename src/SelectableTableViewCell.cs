/*
 * Renders one entry of the scrolling selection list (a character, a ride, a pack or a VIP entry)
 * and passes taps back to the handler that owns it. The handler calls SetData when it hands out
 * the cell, and the scroller calls RefreshCellView when it refreshes visible cells. Both run
 * UpdateValues to toggle badges, banners, texts and lock icons, then UpdateBackgroundImage to fill
 * the main image. Unlock and selection state are asked of the owner, so SetData must run before
 * any refresh. VIP, character and ride images load asynchronously, so their callbacks recheck the
 * cached data before drawing.
 */
using System;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

public class SelectableTableViewCell : EnhancedScrollerCellView
{
	#region Editor variables
	[SerializeField]
	private CellLockIcons lockIcons;
	[SerializeField]
	private PackHighlightEffect highlightEffectsContainer;
	[Header("Visuals")]
	[SerializeField]
	private Text textExclusive;
	[SerializeField]
	private Text textPromotional;
	[SerializeField]
	private RawImage mainImage;
	[Header("GameObjects")]
	[SerializeField]
	private GameObject imageSelectedIndicator;
	[SerializeField]
	private GameObject onSaleBanner;
	[SerializeField]
	private GameObject imageAmountBanner;
	[SerializeField]
	private GameObject vipbadgeGameObject;
	[SerializeField]
	private GameObject loadingspinnerObject;

	#endregion

	/// <summary>
	/// Static, so one click throttle is shared by every cell: a tap on any cell within
	/// minClickInterval of the last accepted tap on any other cell is ignored.
	/// </summary>
	private static float lastClickTimeStamp;
	/// <summary>
	/// Seconds of unscaled time between accepted clicks. With 0.2, a tap at 1.10 s after one
	/// accepted at 1.00 s is dropped, and one at 1.25 s goes through.
	/// </summary>
	private float minClickInterval = 0.2f;

	#region Private variables
	private SelectableTableViewHandler owner;
	private DataSelectable cachedData;
	private bool isSelected;
	/// <summary>
	/// Layout size of the main image, captured on enable and restored on disable, so a pooled cell
	/// does not keep the size set for a ride sprite.
	/// </summary>
	private Vector2 originalSizeDelta =  Vector2.zero;

	#endregion

	#region Helpers

	private PlayerData PlayerData => GameController.PlayerData;
	private ParsedDataSheet DataSheet => GameController.DataSheet;
	private PackIcons packIcons => PackIcons.GetInstance();

	#endregion

	private void OnEnable()
	{
		if (mainImage != null)
		{
			// Captured before any ride sprite resizes the image.
			originalSizeDelta = mainImage.rectTransform.sizeDelta;
		}
	}

	/// <summary>
	/// Restores the size and hides the image, so a reused cell does not show the previous entry's
	/// picture while its new one loads.
	/// </summary>
	private void OnDisable()
	{
		if (mainImage != null)
		{
			mainImage.rectTransform.sizeDelta = originalSizeDelta;
			mainImage.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Stores the owner first, because UpdateValues and UpdateImageAlpha query it for unlock and
	/// selection state.
	/// </summary>
	public void SetData(SelectableTableViewHandler owner, DataSelectable selectable)
	{
		this.owner = owner;
		cachedData = selectable;
		bool isPackCell = cachedData is DataSelectablePack;
		bool isVIPCell = cachedData is DataSelectableVIP;
		UpdateValues();
		UpdateBackgroundImage(isPackCell, isVIPCell);
	}

	/// <summary>
	/// Repeats the SetData steps with the cached data and owner for a cell the scroller refreshes
	/// without handing it out again.
	/// </summary>
	public override void RefreshCellView()
	{
		base.RefreshCellView();
		bool isPackCell = cachedData is DataSelectablePack;
		bool isVIPCell = cachedData is DataSelectableVIP;
		UpdateValues();
		UpdateBackgroundImage(isPackCell, isVIPCell);
	}

	private void UpdateSelectedIcon()
	{
		if (imageSelectedIndicator != null)
		{
			imageSelectedIndicator.SetActive(owner.IsSelected(cachedData.identifier));
		}
	}

	/// <summary>
	/// Derives the visible badges, banners and texts from the cached entry and its linked pack. A
	/// non-pack entry with a cellPackIndex other than -1 is treated as sold inside a pack. That
	/// pack's ribbon only counts as exclusive for the entry when the pack's reward key contains the
	/// entry's identifier.
	/// </summary>
	private void UpdateValues()
	{
		bool isPackCell = cachedData is DataSelectablePack;
		bool isExclusivePack = false;
		bool isCharacterRidePack = !isPackCell && cachedData.cellPackIndex != -1;
		string exclusiveText = "exclusive_text";
		string textPromotionalKey = string.Empty;
		bool isVIPCell = cachedData is DataSelectableVIP;
		bool isUnlocked = owner.IsUnlocked(cachedData.identifier);
		if (isPackCell || isCharacterRidePack)
		{
			var pack = DataSheet.IAPPacks.GetById(cachedData.cellPackIndex);
			if (pack != null)
			{
				isExclusivePack = !string.IsNullOrEmpty(pack.ribbonTextKey);
				exclusiveText = pack.ribbonTextKey;
				textPromotionalKey = pack.promotionalTextKey;
				if (isCharacterRidePack && isExclusivePack)
				{
					// A pack shared by several entries only marks as exclusive the entries it
					// actually rewards.
					isExclusivePack = DataSheet.Rewards.RewardIsInRewardKey(pack.packRewardKey, cachedData.identifier);
				}
			}
		}

		// The VIP badge marks locked entries, but it is forced off for the USA game type and for
		// ad hoc builds.
		var vipBadgeActive = !isUnlocked;
		if (Constants.GAME_TYPE == GameType.USA)
		{
			vipBadgeActive = false;
		}
		if (Constants.OPERATING_TYPE == OperatingType.Adhoc)
		{
   			vipBadgeActive = false;
		}
		if (vipbadgeGameObject != null)
		{
			vipbadgeGameObject.SetActive(vipBadgeActive);
		}
		if (textExclusive != null)
		{
			// Exclusive text appears only on entries the player has not unlocked.
			textExclusive.gameObject.SetActive(isExclusivePack && !isUnlocked);
			if (isExclusivePack && !isUnlocked)
			{
				textExclusive.text = TSLocalization.GetTranslation(exclusiveText, true);
			}
		}

		if (isPackCell)
		{
			if (imageSelectedIndicator != null)
			{
				imageSelectedIndicator.SetActive(false);
			}
			var pack = DataSheet.IAPPacks.GetById(cachedData.cellPackIndex);
			if (pack != null)
			{
				// Stores the pack's material override on the data so UpdateBackgroundImage, which
				// runs right after, can apply it.
				cachedData.shadingType = DataSheet.IAPPacks.GetMaterialOverride(cachedData.cellPackIndex);
				// A pack counts as on sale while its limited offer cooldown runs or when it lists
				// an old price. The highlight needs both the pack's flag and a running cooldown.
				bool isCooldownActive = !string.IsNullOrEmpty(pack.limitedOfferKey) && this.PlayerData.CooldownTimes.IsOnCooldown(pack.limitedOfferKey);
				if (highlightEffectsContainer != null)
				{
					highlightEffectsContainer.enabled = pack.highlightCell && isCooldownActive;
				}
				bool isOnSale = isCooldownActive || !string.IsNullOrEmpty(pack.iapOldPrice);
				if (onSaleBanner != null)
				{
					onSaleBanner.SetActive(isOnSale);
				}
			}

			if (textPromotional != null)
			{
				// textPromotionalKey is only filled when the first pack lookup above found the
				// pack.
				bool isPackActive = !string.IsNullOrEmpty(textPromotionalKey) && !isUnlocked;
				textPromotional.gameObject.SetActive(isPackActive);
				if (isPackActive)
				{
					textPromotional.text = TSLocalization.GetTranslation(textPromotionalKey, true);
				}
			}
		}
		else if (isVIPCell)
		{
			textPromotional.gameObject.SetActive(false);
			if (imageSelectedIndicator != null)
			{
				imageSelectedIndicator.SetActive(false);
			}
		}
		else
		{
			if (highlightEffectsContainer != null)
			{
				highlightEffectsContainer.enabled = cachedData.highlightEffect;
			}

			if (cachedData == null)
			{
				return;
			}

			if (imageAmountBanner != null)
			{
				imageAmountBanner.SetActive(false);
			}
			
			UpdateSelectedIcon();
		}
		
		// Exclusive status reaches the lock icons only for characters and rides. Cells holding
		// other data leave the lock icons as they were.
		if (lockIcons != null)
		{
			if (cachedData is DataCharacter)
			{
				lockIcons.SetValues(IdentifierType.Character, cachedData.identifier, isExclusivePack);
			}
			else if (cachedData is DataRide)
			{
				lockIcons.SetValues(IdentifierType.Ride, cachedData.identifier, isExclusivePack);
			}
		}
	}

	/// <summary>
	/// Hides the image and shows the spinner, then fills the image by type. Pack thumbnails come at
	/// once from PackIcons, while VIP, character and ride images load through ResourceLoader and
	/// finish in a callback. Alpha is set at the end, so it may be applied before a callback has
	/// drawn the image.
	/// </summary>
	private void UpdateBackgroundImage(bool isPackCell, bool isVIPCell)
	{
		if (mainImage == null)
		{
			return;
		}

		mainImage.gameObject.SetActive(false);
		if (loadingspinnerObject != null)
		{
			loadingspinnerObject.gameObject.SetActive(true);
		}

		if (isPackCell)
		{
			var pack = DataSheet.IAPPacks.GetById(cachedData.cellPackIndex);
			Sprite packSprite = packIcons.GetSpriteThumbByPack(pack);
			if (packSprite != null)
			{
				mainImage.texture = packSprite.texture;
			}
			mainImage.material = cachedData.shadingType.GetMaterial();
			mainImage.gameObject.SetActive(true);
			if (loadingspinnerObject != null)
			{
				loadingspinnerObject.gameObject.SetActive(false);
			}
		}
		else if (isVIPCell)
		{
			string imagePath = cachedData.GetLargeImagePath();
			ResourceLoader.Instance.LoadSprite(imagePath, (sprite) =>
			{
				// The cell may have been reused before loading ended. If it no longer holds VIP
				// data, the sprite is dropped.
				if (cachedData is DataSelectableVIP == false)
				{
					return;
				}
				if (sprite != null )
				{
					mainImage.texture = sprite.texture;
				}
				mainImage.material = cachedData.shadingType.GetMaterial();
				mainImage.gameObject.SetActive(true);
				if (loadingspinnerObject != null)
				{
					loadingspinnerObject.gameObject.SetActive(false);
				}
			});
		}
		else
		{
			string imagePath = cachedData.GetLargeImagePath();
			ResourceLoader.Instance.LoadSprite(imagePath, (sprite) =>
			{
				// Comparing image paths drops a sprite that arrives after the cell was reused for
				// a different entry.
				bool stillTheSkin = cachedData.GetLargeImagePath() == imagePath;
				if (sprite != null )
				{
					if (stillTheSkin && mainImage != null )
					{
						if (cachedData is DataRide)
						{
							DataRide rideData = cachedData as DataRide;
							bool hasCharacterIconOverride = !string.IsNullOrEmpty(rideData.characterIconOverride);
							if (mainImage.rectTransform != null)
							{
								// Rides with a character icon override get a fixed width and the
								// texture's height. Other rides take the texture's own size, which
								// is also stored so OnDisable restores that size.
								if (hasCharacterIconOverride)
								{
									mainImage.rectTransform.sizeDelta = new Vector2(Constants.C_FIXED_CHARACTER_WIDTH, sprite.texture.height );
								}
								else
								{
									mainImage.rectTransform.sizeDelta = originalSizeDelta = new Vector2(sprite.texture.width, sprite.texture.height );
								}
							}
						}

						mainImage.texture = sprite.texture;
						mainImage.material = cachedData.shadingType.GetMaterial();
						mainImage.gameObject.SetActive(true);
						if (loadingspinnerObject != null)
						{
							loadingspinnerObject.gameObject.SetActive(false);
						}
					}
				}
			});
		}

		UpdateImageAlpha(isPackCell, isVIPCell);
	}

	/// <summary>
	/// Locked characters and rides are drawn at half opacity. Pack and VIP cells are always drawn
	/// fully opaque.
	/// </summary>
	private void UpdateImageAlpha(bool isPackCell, bool isVIPCell)
	{
		bool isUnlocked = owner.IsUnlocked(cachedData.identifier) || isPackCell || isVIPCell;
		Color color = mainImage.color;
		color.a = isUnlocked ? 1.0f : 0.5f;
		mainImage.color = color;
	}

	/// <summary>
	/// Throttles on unscaled time, so the interval still holds when the time scale is zero.
	/// Accepted taps hand the cached data to the owner.
	/// </summary>
	public void OnCellClicked()
	{
		if (Time.unscaledTime - lastClickTimeStamp < minClickInterval)
		{
			return;
		}

		lastClickTimeStamp = Time.unscaledTime;
		owner.OnCellClicked(cachedData);
	}
}

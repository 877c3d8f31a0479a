/*
 * Settings panel for screenshot mode that edits state held by the controller in Main, which the
 * controller sets when its view appears. A slider sets input sensitivity on a logarithmic scale,
 * and buttons toggle HUD rendering and pose keeping, each toggle repainting the buttons' sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class ScreenshotModeSettingsPanel : MonoBehaviour
{
    public Text SensitivityText;
    public Slider SensitivitySlider;

    public ScreenshotViewController Main;

    public Sprite ButtonSpriteEnabled;
    public Sprite ButtonSpriteDisabled;
    public Button ToggleGameHUDButton;
    public Button ToggleKeepTransformButton;
    public Button SnowParticleButton;

    public bool Active
    {
        // Reads the object's own active flag, not whether its parents are active too.
        get { return this.gameObject.activeSelf; }
    }

    public void SetActive(bool active)
    {
        this.gameObject.SetActive(active);
        // Refreshes only when shown, since the values may have changed while hidden.
        if (active)
        {
            this.UpdateSensitivityScaleSlider();
            this.UpdateButtonGraphics();
        }
    }

    public void UpdateSensitivityScaleSlider()
    {
        if (this.SensitivitySlider != null)
        {
            // Inverse of SetSensitivityScale: scale 1 gives 0.5.
            this.SensitivitySlider.value = (Mathf.Log(this.Main.Input.SensitivityScale, 2f) + 2f) / 4f;
        }
    }

    public void UpdateSensitivityText()
    {
        if (this.SensitivityText != null)
        {
            this.SensitivityText.text = string.Format("{0:0.00}", this.Main.Input.SensitivityScale);
        }
    }

    public void SetSensitivityScale(float sliderValue)
    {
        // Maps slider 0..1 to 2^-2..2^2, that is 0.25 to 4; 0.75 gives 2.
        this.Main.Input.SensitivityScale = Mathf.Pow(2f, sliderValue * 4f - 2f);
        this.UpdateSensitivityText();
    }

    public void ToggleGameHUDVisible()
    {
        this.Main.RenderGameHUD = !this.Main.RenderGameHUD;
        this.UpdateButtonGraphics();
    }

    public void ToggleKeepTransform()
    {
        this.Main.KeepTransform = !this.Main.KeepTransform;
        this.UpdateButtonGraphics();
    }

    public void ResetCamera()
    {
        this.Main.Input.ResetCamera();
    }

    public bool SnowParticleEnabled
    {
        get
        {
            return false;
        }
    }

    public void ToggleSnowEnabled()
    {
        this.UpdateButtonGraphics();
    }

    public void UpdateButtonGraphics()
    {
        Image image;

        // Each button's target graphic must be an Image, or the cast throws.
        image = (Image)this.ToggleGameHUDButton.targetGraphic;
        image.sprite = this.Main.RenderGameHUD ? this.ButtonSpriteEnabled : this.ButtonSpriteDisabled;

        image = (Image)this.ToggleKeepTransformButton.targetGraphic;
        image.sprite = this.Main.KeepTransform ? this.ButtonSpriteEnabled : this.ButtonSpriteDisabled;

        image = (Image)this.SnowParticleButton.targetGraphic;
        image.sprite = this.SnowParticleEnabled ? this.ButtonSpriteEnabled : this.ButtonSpriteDisabled;

    }
}

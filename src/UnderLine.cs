using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Text component with underlining.
/// </summary>
[RequireComponent(typeof(UnityEngine.UI.Text))]
public class UnderLine : MonoBehaviour
{
	/// <summary>
	/// Existing underlines are found by this child name, so renaming it makes a second one get
	/// created.
	/// </summary>
	private const string C_UNDERLINE_GAMEOBJECT_NAME = "Underline";

	/// <summary>
	/// This is the start of the underline (starts at char 0)
	/// </summary>
	[TooltipAttribute("Must be a positive integer")]
	public int underlineStart; 

	/// <summary>
	/// Turns the underline on or off; the underline always ends at the last char
	/// </summary>
	public bool Underline;

	[Header("Optional performance GO")]
	[SerializeField]
	private Canvas parentCanvas;
	[SerializeField]
	private UnityEngine.UI.Text textComponent;
	
	/// <summary>
	/// This variable holds the state of the underline, intereging since this allows us to enable and disable on the fly
	/// </summary>
	private bool currentUnderlineState;

	/// <summary>
	/// The end of the underline, kept at the length of the text
	/// </summary>
	private int underlineEnd;

	/// <summary>
	/// The actual underline game object
	/// </summary>
	private GameObject lineGameObject;

	/// <summary>
	/// The underline image
	/// </summary>
	private Image lineImage;

	/// <summary>
	/// This is the projection of the underline that is relative to the canvas
	/// </summary>
	private RectTransform lineRectTransform;

	/// <summary>
	/// This is used to compare for any possible updates
	/// </summary>
	private string lastSetText = string.Empty ;

	[SerializeField]
	private float heightDivisionFactor = 10f;

	/// <summary>
	/// Use this method for initialization rather than on creation or on the first frame update
	/// </summary>
	protected void Awake () 
	{
		// Serialized references are used when set; otherwise they are looked up once here.
		if (this.textComponent == null)
		{
			textComponent = gameObject.GetComponent<UnityEngine.UI.Text> () ;
		}

		if (this.parentCanvas == null)
		{
			parentCanvas = gameObject.GetComponentInParent<Canvas> ();
		}

		// The line's references are not serialized, so the child made in the editor is found again.
		if (this.lineGameObject == null)
		{
			lineGameObject = GetUnderlineObject();
		}
	}
	
	/// <summary>
	/// This will update the the underline at edit time as well for edit time preview
	/// </summary>
	protected void OnValidate ()
	{
		// Toggling only shows or hides the child. It is never destroyed from here.
		if (this.currentUnderlineState != this.Underline)
		{
			if (this.lineGameObject == null)
			{
				lineGameObject = GetUnderlineObject();
			}

			if(lineGameObject != null)
			{
				lineGameObject.gameObject.SetActive(this.Underline) ;

				//The underline object is only hidden here, it has to be destroyed by hand
				if(!Underline)
				{
					Debug.LogWarning("Please destroy the Underline Gameobject since we are unable to properly destroy it via editor!") ;
				}
			}
			
			this.currentUnderlineState = this.Underline ;
		}
		
		if (this.Underline && this.underlineStart >= 0)
		{				
			// These references are not serialized and come back null. Look for the named child
			// first so a second underline is not added.
			if (
				(this.lineGameObject == null)
				||
				(this.lineImage == null)
				||
				(this.lineRectTransform == null)
			)
			{
				this.lineGameObject = this.GetUnderlineObject();
				if (this.lineGameObject == null)
				{
					this.AddUnderlineObject();
				}
			}
			
			this.UpdateUnderline();
		}
	}

	/// <summary>
	/// Refreshes the underline when the component is enabled.
	/// </summary>
	private void OnEnable ()
	{
		this.UpdateUnderline();
	}

	/// <summary>
	/// Use this to check for any possible runtime update and apply changes accordingly
	/// </summary>
	private void Update ()
	{
		if (this.textComponent == null)
		{
			return;
		}

		if (!this.Underline)
		{
			return;
		}

		// lastSetText is only set after a full update, so the line is rebuilt only when the text
		// changes.
		if (this.textComponent.text == this.lastSetText)
		{
			return;
		}	

		if(this.underlineStart >= 0)
		{
			this.UpdateUnderline();
		}
	}

	/// <summary>
	/// Core logic for underlining
	/// </summary>
	public void UpdateUnderline()
	{
		if (this.textComponent == null)
		{
			return;
		}
		
		if(this.lineGameObject == null) 
		{
			return;
		}

		if (!this.Underline) 
		{
			return;
		}

		if (this.lastSetText == this.textComponent.text) 
		{
			return;
		}

		if(this.parentCanvas == null) 
		{
			return;
		}

		// The underline always runs from underlineStart to the end of the text.
		if (this.underlineEnd != this.textComponent.text.Length ) 
		{
			this.underlineEnd = this.textComponent.text.Length ;
		}

		this.lineImage.color = this.textComponent.color;

		//cached text generator
		if (this.textComponent.cachedTextGenerator.characterCount < 0)
		{
			return;
		}

		//Control IF statement since we want to ensure that our logic does not proceed if any of the below conditions are fulfilled
		UICharInfo[] startEndCharacters = this.textComponent.cachedTextGenerator.GetCharactersArray() ;
		// Both ends index the generator's character array, so they must lie inside it and start
		// must come before end.
		if
		(
			(this.underlineEnd <= this.underlineStart) 
			|| 
			(this.underlineEnd >= startEndCharacters.Length)
		)
		{
			return;
		}

		UILineInfo[] lineInfo = this.textComponent.cachedTextGenerator.GetLinesArray() ;

		if(lineInfo.Length < 1) 
		{
			return;
		}

		// Only the first line's height is used, even for multi-line text.
		float lineHeight = lineInfo[0].height;
		// Converts generator positions to canvas units. With scaleFactor 2, a cursor x of 100
		// becomes 50.
		float canvasScale = 1.0f / this.parentCanvas.scaleFactor;

		// X is the midpoint of the two cursors, one line height below the start. Start 0 and end
		// 200 give x 100 and a width of 200.
		this.lineRectTransform.anchoredPosition = new Vector2
		(
			canvasScale * (startEndCharacters[this.underlineStart].cursorPos.x +  startEndCharacters[this.underlineEnd].cursorPos.x) / 2f,
			canvasScale * (startEndCharacters[this.underlineStart].cursorPos.y - lineHeight / 1f)
		);

		this.lineRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, canvasScale * Mathf.Abs(startEndCharacters[this.underlineStart].cursorPos.x - startEndCharacters[this.underlineEnd].cursorPos.x)) ;

		// Thickness is the line height divided by the factor: 30 / 10 = 3.
		this.lineRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, lineHeight / heightDivisionFactor) ;

		this.lastSetText = this.textComponent.text;
	}

	/// <summary>
	/// This will attempt to grab the underline object
	/// </summary>
	private GameObject GetUnderlineObject()
	{
		foreach (Transform child in this.transform)
		{
			if (child.name == C_UNDERLINE_GAMEOBJECT_NAME)
			{
				RectTransform textRectTransform = gameObject.GetComponent<RectTransform>() ;

				this.lineImage = child.GetComponent<Image>();
				this.lineImage.raycastTarget = false; // don't want the line to capture clicks on the text
				this.lineRectTransform = child.GetComponent<RectTransform>();
				this.lineRectTransform.SetParent(this.transform, false);
				
				// Anchoring at the text's pivot makes anchoredPosition an offset from that pivot.
				this.lineRectTransform.anchorMin = textRectTransform.pivot;
				this.lineRectTransform.anchorMax = textRectTransform.pivot;

				return child.gameObject ;
			}
		}

		return null;
	}

	/// <summary>
	/// This will create the underline object if it does not exist
	/// </summary>
	private void AddUnderlineObject()
	{
		RectTransform textRectTransform = gameObject.GetComponent<RectTransform> () ;

		this.lineGameObject = new GameObject(C_UNDERLINE_GAMEOBJECT_NAME);
		this.lineImage = this.lineGameObject.AddComponent<Image>();
		this.lineImage.raycastTarget = false; // don't want the line to capture clicks on the text
		this.lineRectTransform = this.lineGameObject.GetComponent<RectTransform>();
		this.lineRectTransform.SetParent(this.transform, false);
		
		this.lineRectTransform.anchorMin = textRectTransform.pivot;
		this.lineRectTransform.anchorMax = textRectTransform.pivot ;
	}
}

/*
 * Sizes the attached GUIText font to the current screen and recomputes it on start, on enable, on
 * screen-resize events and, optionally, on every OnGUI pass. CalculateRatio must run before
 * SetGuiText because the font size divides by widthRatio.
 */
using UnityEngine;

[ExecuteInEditMode]
public	class	AutoFontResize : MonoBehaviour
{
	private const float RussianOffsetValue = 1.1f;

	//references
	public bool		changeOnGui;
	public bool		BreakLine;
	public bool		RussianOffset;

	//inspector
	public bool		portrait = true;
	public int		heightRatio = 30;
	public	int		MaxCharPerLine = 20;
	public int		minFontSize =	10;
	//private
	private	int		widthRatio = 0;
	private	bool	russianOffsetApplied = false;

	private void Start()
	{
		CalculateRatio();
		SetGuiText();
		if (ScreenResize.HasInstance)
		{
			ScreenResize.Instance.ScreenResized += HandleScreenResized;
		}
	}

	private void OnDestroy()
	{
		if (ScreenResize.HasInstance)
		{
			ScreenResize.Instance.ScreenResized -= HandleScreenResized;
		}
	}

	private void	CalculateRatio()
	{
		// The flag makes sure the Russian scale is applied to heightRatio only once, since
		// CalculateRatio runs again on every enable and resize.
		if (RussianOffset && !russianOffsetApplied && LanguageManager.HasInstance && LanguageManager.Instance.language == "ru")
		{
			heightRatio = (int)(heightRatio * RussianOffsetValue);
			russianOffsetApplied = true;
		}

		float aspect = 0.666666666666667f;
		if (Screen.height > 0) aspect = ((float)Screen.width / (float)Screen.height);

		widthRatio =(int)(heightRatio *aspect);
	}

	private void	SetGuiText()
	{
		if (BreakLine)
		{
			guiText.text = Utility.Break(guiText.text, MaxCharPerLine);
		}
		// The size is the smaller of width/widthRatio and height/heightRatio, each at least 1,
		// then raised to minFontSize. For 1080x1920 with heightRatio 30, widthRatio is 16, giving
		// 67 against 64, so the size is 64.
		guiText.fontSize = Mathf.Max(minFontSize, Mathf.Min(Mathf.Max (1,(Screen.width / widthRatio)), Mathf.Max (1,(Screen.height / heightRatio))));
	}

	private void HandleScreenResized()
	{
		CalculateRatio();
		SetGuiText();
	}
	private void	OnEnable()
	{
		CalculateRatio();	
		SetGuiText();		
	}

	private void	OnGUI()
	{
		if (changeOnGui)
		{
			SetGuiText();
		}
	}

}

// Stand-in for NGUI's UISlider: a progress bar the user could drag; here only its value.

/// <summary>
/// Slider.
/// </summary>
public class UISlider : UIProgressBar
{
}

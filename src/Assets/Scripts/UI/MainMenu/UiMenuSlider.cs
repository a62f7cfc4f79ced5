/*
 * Slider row whose label shows the bar position scaled to MaxLevel and truncated, on every frame:
 * a value of 0.5 with MaxLevel 100 reads "50 / 100".
 */
using UnityEngine;

public class UiMenuSlider : MonoBehaviour
{
	public UILabel Title;
	public UILabel LeftButtonTitle;
	public UILabel RightButtonTitle;
	public UIScrollBar ScrollBar;
	public UILabel AmountLabel;
	public int MaxLevel = 100;

	private void Start () 
	{

	}
	
	private void Update () 
	{
		AmountLabel.text = ((int)(ScrollBar.value * MaxLevel)).ToString() + " / " + MaxLevel.ToString();
	}
}

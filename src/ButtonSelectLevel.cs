/*
 * A level number button in the pregame levels scroll. Click hands the button to
 * PregameLevelsScroll, and SetSelected swaps its background sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSelectLevel : MonoBehaviour {

	public Text textNumber;
	public Image imageBkg;
	public Sprite activeSprite;
	public Sprite passiveSprite;

	private int levelNumber;
	private bool isSelected = false;
		
	public void SetLevelNumber(int value)
	{
		levelNumber = value;
		textNumber.text = "" + levelNumber;
	}

	public void SetSelected(bool value)
	{
		isSelected = value;
		if (isSelected)
		{
			imageBkg.sprite = activeSprite;	
		}
		else
		{
			imageBkg.sprite = passiveSprite;
		}
		// Only selecting a button writes the current level. Deselecting leaves the level as it
		// was, and nothing is written when no PlayerManager exists.
		if (isSelected && PlayerManager.instance)
		{
			PlayerManager.instance.SetCurrentLevel(levelNumber);
            Debug.Log("ButtonSelectLevel SetSelected = true");
		}
	}

	public void Click()
	{
		PregameLevelsScroll pregameLevelsScroll = FindObjectOfType<PregameLevelsScroll>();
		if (pregameLevelsScroll)
			pregameLevelsScroll.SelectedCell(this);
	}

	public bool IsSelected()
	{
		return isSelected;
	}
}

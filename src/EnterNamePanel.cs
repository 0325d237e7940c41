/*
 * Slides a name-entry panel in and out with animator triggers. inAnimation is true between PanelIn
 * and PanelOut, and Disable deactivates the panel only when it is false, that is, after PanelOut.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnterNamePanel : Manager<EnterNamePanel>
{

	private Animator enterNameAnimator;
	public GameObject enterPlayerNamePanel;
	public InputField enterNameInputField;

	private bool inAnimation;

	void Awake()
	{
		enterNameAnimator = GetComponent<Animator>();
	}

	public void PanelIn()
	{
		inAnimation = true;
		enterPlayerNamePanel.SetActive(true);
		enterNameAnimator.SetTrigger("EnterNameIn");
	}

	public void PanelOut()
	{
		inAnimation = false;
		enterNameAnimator.SetTrigger("EnterNameOut");
	}
	void Disable()
	{
		if (!inAnimation)
		{
			enterPlayerNamePanel.SetActive(false);
		}
	}
}

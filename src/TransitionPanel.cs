using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Transition panel. Used when transitioning to a new arena.
/// </summary>
public class TransitionPanel : UI.Abstract.Screen<TransitionPanel>
{
    [SerializeField]
    private Image bgColorTransition;

    public Image mainBG;
    public Image mainBG2;

    public GameObject galaxyBG;

    public void ChangeBGColorTransition(Color32 color32)
    {
    	bgColorTransition.color = color32;
    }

	public void ChangeMainBG()
	{
		mainBG.gameObject.SetActive(false);
		mainBG2.gameObject.SetActive(true);

		mainBG2.sprite = Manager<WorldAppearanceHandler>.Instance.worldBGImage.sprite;
	}

	public void ChangeMainBG2() // this is for galaxy bg
    {
    	Manager<WorldAppearanceHandler>.Instance.worldBGImage.gameObject.SetActive(false);

    	galaxyBG.SetActive(true);
    }

}

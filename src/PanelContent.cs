/*
 * Base for panel rows that show one record in input fields and toggles, each placed inside its own
 * parent container. Prepare hides every container and every button. Each Assign call then reveals
 * only the container it fills, so a subclass's Load must call Prepare first, or fields from an
 * earlier load stay visible.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class PanelContent : MonoBehaviour {
    protected void AssignInputField(InputField inputField, string text, bool canEdit = false) {
        inputField.text = text;
        inputField.transform.parent.gameObject.SetActive(true);

        inputField.readOnly = !canEdit;
    }

    protected void AssignToggle(Toggle toggle, bool isToggled, bool canEdit = false) {
        // The listener shows or hides the check graphic to match the new value. It replaces the one
        // an earlier load added, and is added before isOn is set, so the graphic follows that
        // assignment as well.
        toggle.onValueChanged.RemoveAllListeners();
        toggle.onValueChanged.AddListener(willToggle => toggle.graphic.gameObject.SetActive(willToggle));
        toggle.isOn = isToggled;
        toggle.transform.parent.gameObject.SetActive(true);

        toggle.interactable = canEdit;
    }

	protected void Prepare() {
		DisableAllButtons();
		DisableAllFieldsContainer();
	}

	void DisableAllFieldsContainer() {
		InputField[] inputFields = GetComponentsInChildren<InputField>(true);
        for(int i = 0, length = inputFields.Length; i < length; i++) {
            inputFields[i].transform.parent.gameObject.SetActive(false);
		}

		Toggle[] toggles = GetComponentsInChildren<Toggle>(true);
        for(int i = 0, length = toggles.Length; i < length; i++) {
            toggles[i].transform.parent.gameObject.SetActive(false);
		}
	}

	void DisableAllButtons() {
		Button[] buttons = GetComponentsInChildren<Button>(true);
        for(int i = 0, length = buttons.Length; i < length; i++) {
            buttons[i].gameObject.SetActive(false);
		}
    }
}

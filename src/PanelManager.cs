/*
 * Generic singleton base for a panel that owns one canvas. Show recolors child images before
 * enabling the canvas, and Hide disables it. Subclasses clone a template prefab into its parent to
 * add rows and wire buttons through AssignButton, which also makes them visible.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PanelManager<T> : Singleton<T> where T : PanelManager<T> {
    Canvas canvas;
    public Canvas Canvas {
        get {
            // Looked up once and cached. The true flag finds the canvas even while it is inactive,
            // which Show needs in order to turn it on.
            if (canvas == null) {
                canvas = GetComponentInChildren<Canvas>(true);
            }
            return canvas;
        }
    }

    void OnEnable() {
        this.RecolorAllChildImages();
    }

    public void Show() {
        this.RecolorAllChildImages();
        Canvas.gameObject.SetActive(true);
    }

    public void Hide() {
        Canvas.gameObject.SetActive(false);
    }

    protected ContentType InstantiateContent<ContentType>(GameObject prefab) where ContentType : MonoBehaviour {
        // The clone is placed under the prefab's parent as a sibling and then activated, because
        // the template may be inactive. The result is null if the prefab has no ContentType
        // component.
        var container = Instantiate(prefab, prefab.transform.parent);
        container.gameObject.SetActive(true);

        return container.GetComponent<ContentType>();
    }
	protected void AssignButton(Button button, UnityAction call) {
        button.onClick.AddListener(call);
        button.gameObject.SetActive(true);
    }
}

public class PanelEvent {
    public System.Action onClose;
}

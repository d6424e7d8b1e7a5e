/*
 * Raises the top bar's canvas above other UI and blocks its raycasts while gifts are shown. Nested
 * ShowGift calls are counted, so normal sorting and raycasts return only when Reset brings the
 * count back to zero.
 */
using UnityEngine;

public class TopBar : MonoBehaviour {
    private Canvas myCanvas;
    private UnityEngine.UI.GraphicRaycaster rayCaster;

    private int counter; 

    [SerializeField] private string sortingLayerName = "UI";
    [SerializeField] private int sortingOrder = 103;

    void Awake() {
        myCanvas = GetComponent<Canvas>();
        rayCaster = GetComponent<UnityEngine.UI.GraphicRaycaster>();

        Reset();
    }

    public void ShowGift() {
        counter++;
        myCanvas.overrideSorting = true;
        myCanvas.sortingLayerName = sortingLayerName;
        myCanvas.sortingOrder = sortingOrder;
        rayCaster.enabled = false;
    }

    //Resets the logic
    public void Reset() {
        // The count never drops below zero. Called from Awake it leaves the count at 0 and
        // restores the defaults. With a count of 2, Reset leaves 1 and the canvas stays raised.
        counter = Mathf.Max(0, counter -= 1);
        if (counter <= 0) {
            myCanvas.overrideSorting = false;
            rayCaster.enabled = true;
        }
    }
}

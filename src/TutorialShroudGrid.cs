/*
 * Drives a tutorial overlay with up to ten hole objects placed over highlighted points. Callers
 * clear and fill the list of centers with ResetCenterInRect and AddCenterInRect, then call
 * UpdateHighlights to place, size and show one hole per center and hide the rest. tutorialView
 * must be assigned before any pointer or button event. A pointer release or a NEXT button advances
 * by hiding and re-showing the tutorial. Any other button ends it, and Hide reports completion
 * once no tutorial remains.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TutorialShroudGrid : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler {

    [SerializeField] public Image image;
    private RectTransform canvasRectTransform;

    [SerializeField] public GameObject gShroud;
    [SerializeField] private GameObject gHint;
    [SerializeField] private TutorialArrow tutorialArrow;

    [SerializeField] private HDTextLocalization txtHint;
    [SerializeField] private HDTextLocalization txtButton;

    [HideInInspector] public TutorialView tutorialView;

    [SerializeField] private GameObject[] holes = new GameObject[10];
    private List<Vector2> centersInRect = new List<Vector2>(10);

    private void Awake() {
        // The canvas RectTransform is read from the grandparent, so the overlay must sit exactly
        // two levels below the canvas; its rect height scales positions and hole sizes.
        canvasRectTransform = transform.parent.parent.GetComponent<RectTransform>();
    }

    void Start() {
        // Hint and arrow use the same GRID_SCALE/1.05 factor as the hole sizes in
        // UpdateHighlights.
        gHint.transform.localScale = Vector3.one * HDConst.GRID_SCALE / 1.05f;
        tutorialArrow.transform.localScale = Vector3.one * HDConst.GRID_SCALE / 1.05f;
    }

    public void OnPointerDown(PointerEventData eventData) {}

    /// <summary>
    /// Turns off raycasting on the image so it stops catching input, then hides and re-shows the
    /// tutorial to move to the next step.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData) {
        image.raycastTarget = false;
        tutorialView.hideTutorial();
        tutorialView.showTutorial();
    }

    public void ButtonClicked() {
        var tutorialData = tutorialView.getCurrentTutorialData();

        // Only the exact button text "NEXT" advances; null data or any other text resets the
        // tutorial data and hides the overlay.
        if (tutorialData != null && tutorialData.txtButton == "NEXT") {
            tutorialView.hideTutorial();
            tutorialView.showTutorial();
        }
        else {
            tutorialView.resetData();
            Hide();
        }
    }

    public void AddCenterInRect(Vector2 vector2) {
        centersInRect.Add(vector2);
    }
    
    public void ResetCenterInRect() {
        centersInRect.Clear();
    }

    public void UpdateHighlights(float holeSize = 128f) {
        bool isHolding = false;
        
        // For example, with the default hole size of 128, a canvas 1920 units tall and an
        // orthographic size of 5, the factor is GRID_SCALE/1.05 × 128/1920 × 10, about GRID_SCALE
        // × 0.635 on both axes.
        var localCameraFactor = Vector2.one * HDConst.GRID_SCALE / 1.05f * holeSize   //the value you need to multiply by, to convert from a VERTICAL differnece in UI coordinates at parent distance to WORLD coordinates at 0 distance
            / canvasRectTransform.rect.height       //the vertical height of the UI canvas in local units (ie. before scaling)
            * Camera.main.orthographicSize * 2;     //some other factor related to your choice of camera settings
        
        for (int i = 0, n = holes.Length; i < n; i++) {
            var hole = holes[i];
            // The assignment inside the condition makes isHolding true for the first
            // centersInRect.Count holes. Centers beyond the array length are ignored, and the
            // remaining holes are deactivated.
            if (isHolding = i < centersInRect.Count) {
                hole.transform.localPosition = centersInRect[i];
                var rectTransform = hole.GetComponent<RectTransform>();
                if (rectTransform != null) {
                    // Converting into the hole's local space lets its size match the computed
                    // world size whatever the parent's scale.
                    rectTransform.sizeDelta = rectTransform.InverseTransformVector(localCameraFactor);
                }
            }
            hole.SetActive(isHolding);
        }
        // Clicks on image pixels with alpha below 0.9 pass through to what lies behind; Unity
        // needs a readable texture for this test.
        image.alphaHitTestMinimumThreshold = 0.9f;
    }

    public void SetHintPosition(Vector3 pos) {
        gHint.transform.localPosition = pos;
    }

    /// <summary>
    /// Scales the UI position by 2·orthoSize / canvas height and lifts it 2.2 units on y. For
    /// example, y=960 on a 1920-unit canvas with orthographic size 5 becomes 5, then 7.2.
    /// </summary>
    public void SetArrowPosition(Vector3 pos) {
        tutorialArrow.SetOriginalPos(pos
            / canvasRectTransform.rect.height       //the vertical height of the UI canvas in local units (ie. before scaling)
            * Camera.main.orthographicSize * 2      //some other factor related to your choice of camera settings
            + new Vector3(0, 2.2f));
    }

    public void SetText(string str) {
        txtHint.SetText(str, HDLocalization.Domain.MAIN);
    }

    public void SetButtonText(string str) {
        // Null or empty text hides the button's parent object; otherwise it is shown with the
        // localized text.
        if (string.IsNullOrEmpty(str)) {
            txtButton.transform.parent.gameObject.SetActive(false);
        }
        else {
            txtButton.transform.parent.gameObject.SetActive(true);
            txtButton.SetText(str, HDLocalization.Domain.MAIN);
        }
    }

    public void Hide() {
        // Hint and arrow are moved 1000 units up so they are out of view the next time the overlay
        // is enabled.
        gHint.transform.position = new Vector3(0f, 1000f);
        tutorialArrow.SetOriginalPos(new Vector3(0f, 1000f));

        gameObject.SetActive(false);
        
        // onFinish fires only when tutorialView reports no tutorial left; otherwise the overlay
        // just deactivates.
        if (!tutorialView.hasTutorial()) {
            tutorialView.onFinish();
        }
    }
}

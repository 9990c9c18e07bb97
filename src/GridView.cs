/*
 * Renders the match grid as Unity objects and animates what the game model reports. It builds the
 * cell and element layers when the grid is initialised and keeps a token-to-GameObject map through
 * which most other methods find an element's view. It also plays tweens, particles and sounds for
 * swaps, replacements, spreads, shuffles and booster effects. Update turns mouse input into touch
 * and swap requests for the injected commands, and many animation completions report back through
 * SetElementActionComplete with the affected tokens. Grid coordinates map to world positions
 * through gridMiddle and cellMiddle, which hold the right values only after onGridInitialized has
 * set the grid size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using strange.extensions.mediation.impl;
using DG.Tweening;
using UnityEngine;
using strange.extensions.pool.api;
using UnityEngine.Serialization;

[RequireComponent(typeof(RectTransform))]
public sealed class GridView : View
{
	/// <summary>
	/// Base layer indices: cells use index 0, and element layers start at 1, the same offset that
	/// getElementLayer and EnsureGridLayer add to an ElementLayer value.
	/// </summary>
	public enum LayerOffset
	{
		CELLS = 0,
		ELEMENTS = 1
	}

	/// <summary>
	/// Maps a layer index to the root GameObject that EnsureGridLayer created for it.
	/// </summary>
	private class LayerMap : Dictionary<int, GameObject> {}

	/// <summary>
	/// Commands and services are set by the Strange injector after construction, so only code that
	/// runs after injection (input handling and model callbacks) may use them.
	/// </summary>
	[Inject]
	public ElementSwapCommand elementSwapCommand { get; set; }

	[Inject]
	public ModelInterface modelInterface { get; set; }

	[Inject]
	public ElementSpriteProvider elementSpriteProvider { get; set; }

	[Inject]
	public ElementTouchCommand elementTouchCommand { get; set; }

	/// <summary>
	/// Queue of pending element moves; onElementMoved pops entries until Count() reaches zero.
	/// </summary>
	[Inject]
	public ElementRouteMap elementRouteMap { get; set; }

	[Inject]
	public ElementResponseCommand elementResponseCommand { get; set; }

	public AudioSource sfxSwipe;
	public AudioSource sfxNonSwipe;
	/// <summary>
	/// Match clips ordered by cascade depth; matchSFXIndex picks the clip, rises after each move
	/// wave, and resets when the grid is re-enabled.
	/// </summary>
	public AudioSource[] sfxMatches;
	public AudioSource sfxBombCreated;
	public AudioSource sfxStripeActivated;
	public AudioSource sfxBombActivated;
	public AudioSource sfxCool;
	public AudioSource sfxGoodMove;
	public AudioSource sfxAmazing;
	public AudioSource sfxExcellent;
	public AudioSource sfxAwesome;
	public AudioSource sfxYouWin;

	/// <summary>
	/// Parking spot for the praise and win texts. They are shown by moving them to the local origin
	/// and hidden by moving them here, and IsYouWinVisible tests the position rather than an active
	/// flag.
	/// </summary>
	private static Vector3 vTextPosOutsideScreen = new Vector3(0f, 2000f, 0f);

	private LayerMap layerMap;
	/// <summary>
	/// Uses TokenComparer for key equality. setElement adds entries and DeleteElement removes them,
	/// so a view that is still animating away can already be missing from the map.
	/// </summary>
	private Dictionary<Token, GameObject> elementByTokenMap;
	private int rowCount;
	private int columnCount;
	/// <summary>
	/// Gates all touch handling in Update; OnGridEnabled sets it.
	/// </summary>
	private bool gridIsEnabled = true;
	/// <summary>
	/// Doubles as the combo counter: OnGridEnabled reads it to choose the praise text before
	/// resetting it.
	/// </summary>
	private int matchSFXIndex;
	/// <summary>
	/// Element picked by the first touch. It waits for either a second element (a swap) or the
	/// button release on the same element (EndTouch).
	/// </summary>
	private ElementViewAbstract touchedElementView;
	private ElementSwapHint elementSwapHint;
	private GridShuffleAnimation gridShuffleAnimation;

	public GameObject gCool;
	public GameObject gGoodMove;
	public GameObject gAmazing;
	public GameObject gExcellent;
	public GameObject gAwesome;
	public GameObject gYouWin;

	private ElementObjectPool elementPool;
	private Vector2 gridSize;
	private Vector2 gridMiddle;
	private Camera mainCamera;
	private Canvas mainCanvas;
	[SerializeField]
	private GameObject cellPrefab;

	/// <summary>
	/// Shared by ShuffleList for every call, so shuffles do not reseed per call.
	/// </summary>
	private static System.Random rng = new System.Random();
	/// <summary>
	/// Half a cell, added in convertToPosition so positions name cell centres rather than cell
	/// corners.
	/// </summary>
	private Vector2 cellMiddle = HDConst.GRID_CELL_SIZE / 2;
	private ElementDestroyViewPoolStore elementDestroyViewPoolStore;
	private StripeEffectPool stripeEffectPool;
	private GameObject topLayer;

	private Tween elementTouchTween;

	/// <summary>
	/// Re-entrancy guard for Update's touch block; it is set on entry and cleared at the end.
	/// </summary>
	private bool isUpdatingOnTouch;

	/// <summary>
	/// Filled by OnGridShufflingComplete; DoGridShuffling waits until it is non-null, and it is
	/// cleared at the start of each shuffle.
	/// </summary>
	private IEnumerable<ElementData> shuffledElements;

    /// <summary>
    /// Allocates the maps, the helpers that keep a reference back to this view, and the pools. Pool
    /// setup that needs the scene waits for Awake.
    /// </summary>
    public GridView() : base()
    {
        layerMap = new LayerMap();
        elementByTokenMap = new Dictionary<Token, GameObject>(new TokenComparer());
        elementSwapHint = new ElementSwapHint(this);
		gridShuffleAnimation = new GridShuffleAnimation(this);
		elementPool = new ElementObjectPool();
        elementDestroyViewPoolStore = new ElementDestroyViewPoolStore();
    }

    protected override void Awake()
    {
        base.Awake();
        elementPool.Init();
        // Pre-creates 15 stripe effects under the top layer. GetTopLayer creates that layer from
        // the layer-view prefab if it does not exist yet.
        stripeEffectPool = StripeEffectPool.Create(GetTopLayer(), 15);

        mainCamera = Camera.main;
		// The canvas is found by tag. If it is missing, Update leaves touch positions in screen
		// coordinates instead of converting them to world space.
		GameObject mainCanvasGameObject = GameObject.FindGameObjectWithTag("MainCanvas");
		if (mainCanvasGameObject != null)
		{
			mainCanvas = mainCanvasGameObject.GetComponent<Canvas>();
		}

    }

    protected override void Start()
    {
        var rt = this.GetComponent<RectTransform>();
        // Fits the grid into its parent with a 10-unit margin and never enlarges it. For example,
        // a parent 700 wide and a grid 790 wide give 700/800 = 0.875, and a current scale of 1
        // becomes 0.875. The scale is then published to HDConst.GRID_SCALE.
        var windowScaleRatio = this.transform.parent.GetComponent<RectTransform>().rect.width / (rt.rect.width + 10);
        transform.localScale = Vector3.one * Mathf.Min(windowScaleRatio, transform.localScale.x);
        HDConst.GRID_SCALE = transform.localScale.x;

        base.Start();
    }

    protected override void OnDisable ()
	{
		// Stops the swap hint so its animation does not keep running while the grid is inactive.
		elementSwapHint.Stop ();
        base.OnDisable();
	}

    private void setLayer(GameObject gameObject, int layer)
    {
        // Overwrites any layer already stored under the same index.
        layerMap[layer] = gameObject;
    }

    /// <summary>
    /// Creates the top layer lazily on first use. Returns null if the layer prefab cannot be
    /// loaded, and callers then parent effects to the scene root.
    /// </summary>
    private Transform GetTopLayer()
    {
        if (topLayer == null)
        {
            topLayer = EnsureGridLayer(ElementLayer.TOP);
        }

        return topLayer != null ? topLayer.transform : null;
    }

    private GameObject getElementLayer(ElementLayer elementLayer)
    {
        // ElementLayer values are shifted by one because index 0 belongs to the cell layer.
        return getLayer(1 + (int) elementLayer);
    }

    private GameObject getLayer(int layer)
    {
        GameObject result = null;
        if (layerMap.ContainsKey(layer))
        {
            result = layerMap[layer];
        }
        return result;
    }

    internal void setElement(GameObject gameObject, Token elementToken)
    {
        // Null objects and invalid tokens are ignored; a token that is already mapped is repointed
        // to the new object.
        if (gameObject != null && elementToken.isValid())
        {
            elementByTokenMap[elementToken] = gameObject;
        }
    }

    public GameObject getElement(Token elementToken)
    {
        // Returns null when the token is not tracked.
        GameObject returnGameObject = null;
        elementByTokenMap.TryGetValue(elementToken, out returnGameObject);
        return returnGameObject;
    }

    /// <summary>
    /// World position of the element's view, or null when no view is tracked for the token.
    /// </summary>
    public Vector3? GetElementPosition(Token elementToken)
    {
        Vector3? result = null;
        var elementView = GetElementView(elementToken);
        if (elementView != null)
        {
            result = elementView.transform.position;
        }
        return result;
    }

    public ElementViewAbstract GetElementView(Token elementToken)
    {
        ElementViewAbstract elementView = null;

        // Invalid tokens short-circuit to null without touching the map.
        if (elementToken.isValid())
        {
            GameObject gameObject = getElement (elementToken);
            if (gameObject != null)
            {
                elementView = gameObject.GetComponent<ElementViewAbstract>();
            }
        }
        return elementView;
    }

	/// <summary>
	/// Ignores null views. Otherwise the view stops being reachable by token at once, and its
	/// teardown runs in the completion of a zero-length scale tween.
	/// </summary>
	public void DeleteElement(ElementViewAbstract elementView)
    {
        if (elementView != null && elementView.gameObject != null)
        {
            // remove element view reference tracker before element view removing because some usages needs it immediatelly
            if (elementView.Token.isValid())
            {
                elementByTokenMap.Remove(elementView.Token);
            }

            // Collapsing the scale to zero hides the view at once. The completion then detaches it
            // from the grid hierarchy.
            elementView.transform
                .DOScale(Vector3.zero, 0)
                .OnComplete(
					() => {
						elementView.transform.SetParent (null);
						elementView.transform.SetAsLastSibling ();
						// The pool may refuse the instance, and only then is the GameObject
						// destroyed.
						if (!elementPool.returnInstance (elementView)) {
							Destroy (elementView.gameObject);
						}
					}
				);
        }
    }

    public void DeleteElement(Token elementToken)
    {
        // Does nothing when no view is tracked, because the view overload checks for null.
        this.DeleteElement(this.GetElementView(elementToken));
    }

    public Vector3 convertToPosition(CellHolder cellHolder)
    {
        // Uses the default single-cell size.
        return convertToPosition(cellHolder.rc);
    }

    public Vector3 convertToPosition(CellRC rc, ElementSize? rectSize = null)
    {
        return convertToPosition(rc.row, rc.column, rectSize);
    }

    public Vector3 convertToPosition(int row, int column, ElementSize? rectSize = null)
    {
        var size = rectSize.HasValue ? rectSize.Value : ElementSize.One;
        // Multi-cell elements are centred on their span. Columns shift left and rows shift down by
        // half the extra size, as Grid maps the span leftwards from the holder: a 2x2 element at
        // (0,0) lands on the centre of rows 0..1, columns -1..0.
        Vector2 offsetPosition = new Vector2((column - (size.width - 1) / 2.0f) * HDConst.GRID_CELL_SIZE.x,
									(row + (size.height - 1) / 2.0f) * HDConst.GRID_CELL_SIZE.y);
        // Local space puts the grid centre at the origin, with rows growing downward. With
        // 100-unit cells on a 9x9 grid (gridMiddle 450,450), row 0, column 0 gives x = -450 + 0 +
        // 50 = -400 and y = 450 - 0 - 50 = 400. TransformPoint then turns that into world space.
        Vector3 result = new Vector3(-this.gridMiddle.x + offsetPosition.x + this.cellMiddle.x,
                                        this.gridMiddle.y  - offsetPosition.y - this.cellMiddle.y, 0);
        return transform.TransformPoint(result);
    }

    public Vector3 convertToLocalPosition(int row, int column)
    {
        // Round-trips through world space, so the result is the grid-local point that
        // convertToPosition computed before TransformPoint.
        var position = convertToPosition(row, column);
        return transform.InverseTransformPoint (position);
    }

    public Vector3 convertToLocalPosition(CellRC rc)
    {
        return this.convertToLocalPosition(rc.row, rc.column);
    }


    public CellRC ConvertToCell(Vector2 position)
    {
        // Reverses convertToPosition without the half-cell term, so values are measured from the
        // grid's top-left corner. With 100-unit cells on a 9x9 grid, local (-400, 400) becomes
        // offset (50, 50) and then row 0.5, column 0.5. The fractional values go straight to
        // CellRC.
        var localPosition = this.transform.InverseTransformPoint(position);
        var offsetPosition = new Vector2(this.gridMiddle.x + localPosition.x, this.gridMiddle.y - localPosition.y);
        return new CellRC(offsetPosition.y / HDConst.GRID_CELL_SIZE.y, offsetPosition.x / HDConst.GRID_CELL_SIZE.x);
    }

    public void StripeEffect(CellRC rc, float rotationDegree, TweenCallback callback = null)
    {
        // Does nothing when the pool hands out no instance. The rotation orients the stripe, for
        // example 0 or 90 degrees.
        var effect = stripeEffectPool.GetInstance();
        if (effect != null)
        {
            effect.transform.position = convertToPosition(rc);
            effect.transform.localRotation = Quaternion.Euler(0, 0, rotationDegree);
            effect.Play(callback);
        }
    }

    public void SquareBombEffect(CellRC rc, ElementColor elementColor)
    {

        // Loads the prefab by path on every call and parents it to the top layer. The position is
        // copied through a Vector2, so z becomes 0.
        GameObject go = Instantiate(Resources.Load<GameObject>(Path.Combine("prefab", "bomb-destroy")), GetTopLayer());

        Vector2 vector2 = convertToPosition(rc);
        go.transform.position = new Vector3(vector2.x, vector2.y);
    }

    public void SquareBombBoldEffect(CellRC rc, ElementColor elementColor)
    {

        // Same placement as SquareBombEffect with a different prefab.
        GameObject go = Instantiate(Resources.Load<GameObject>(Path.Combine("prefab", "bomb-bold-destroy")), GetTopLayer());

        Vector2 vector2 = convertToPosition(rc);
        go.transform.position = new Vector3(vector2.x, vector2.y);
    }

    internal ElementViewAbstract findTouchElementView(Vector3 touchPosition)
    {
        ElementViewAbstract result = null;
        // Walks the map in its enumeration order and returns the first view whose TakeTouch
        // accepts the point, so overlapping hits are settled by that order. Returns null when
        // nothing accepts.
        for (int i = 0, count = this.elementByTokenMap.Count(); i < count; i ++)
        {
            var element = this.elementByTokenMap.ElementAt(i).Value;
            if (element != null)
            {
                var elementView = element.GetComponent<ElementViewAbstract>();
                if (elementView != null && elementView.TakeTouch(touchPosition))
                {
                    result = elementView;
                    break;
                }
            }
        }
        return result;
    }

	public void PlaySFX(AudioSource audioSource) {
		// Every sound played through this method respects the global mute flag.
		if (!AudioSFX.muted) {
			audioSource.Play ();
		}
	}

	public void PlayMatchSFX() {
		if (!AudioSFX.muted) {
			AudioSource sfxMatch = sfxMatches [matchSFXIndex];
			// Restarts the clip only when it is idle or more than 0.1 s in. Several matches in the
			// same instant therefore do not retrigger it over and over.
			if (!sfxMatch.isPlaying || sfxMatch.time > 0.1f) {
				sfxMatch.Play ();
			}
		}
	}

	public void IncreaseMatchSFX() {
		// Clamps to the last clip; with eight clips the index stops at 7.
		if (matchSFXIndex < sfxMatches.Length - 1) {
			matchSFXIndex++;
		}
	}

	public void ResetMatchSFX() {
		matchSFXIndex = 0;
	}

	public void KillElementTouchTween()
	{
		// Rewind puts the transform back to where the touch tween started before it is killed. The
		// OnKill handler set in Update then clears the field.
		if (elementTouchTween != null && elementTouchTween.IsActive ()) {
			elementTouchTween.Rewind (false);
			elementTouchTween.Kill (false);
		}
	}

	private void Update()
	{
		// Touch handling runs only when the grid is enabled and the block is not already running.
		if (!isUpdatingOnTouch && gridIsEnabled)
		{
			isUpdatingOnTouch = true;
			// Runs every frame while an element is held, and otherwise only on a fresh press of
			// the left button.
			if (touchedElementView != null || Input.GetMouseButtonDown(0))
	        {
	            // Input is ignored while the shroud is visible or the pointer is over it.
	            if( !HDShroudView.instance.GetVisible() && !Utils.IsPointerOverShroud()) {

					Vector3 touchPosition = Input.mousePosition;
					if (mainCamera != null && mainCanvas != null) {
						// Uses the canvas plane distance as depth, so ScreenToWorldPoint lands on
						// the canvas plane where the element views are.
						touchPosition.z = mainCanvas.planeDistance;
						touchPosition = mainCamera.ScreenToWorldPoint (touchPosition);
					}
	                var elementView = findTouchElementView(touchPosition);
	                if (elementView != null && elementView.gameObject.activeInHierarchy)
	                {
						elementSwapHint.Stop ();
	                    // First touch: BeginTouch decides whether the element can be picked. A
	                    // refusal restarts the swap hint instead of selecting the element.
	                    if (touchedElementView == null)
	                    {
							if (elementTouchCommand.BeginTouch (elementView.Token, ConvertToCell(touchPosition))) {
								touchedElementView = elementView;
							} else { //refused command
								elementSwapHint.Run ();
							}
	                    }
	                    else
						{
							KillElementTouchTween ();
							// A different element under the pointer means a swap. The selection is
							// cleared before the swap coroutine starts, so the next frame begins a
							// new touch.
							if (touchedElementView != elementView) {
		                        var swapData = new ElementSwapData(
		                                           touchedElementView.Token,
		                                           elementView.Token);
								touchedElementView = null;
								StartCoroutine(callElementSwapCommand(elementSwapCommand, swapData));
							}
							else if (!Input.GetMouseButton(0))
							{
								if(!elementTouchCommand.EndTouch(touchedElementView.Token, ConvertToCell(touchPosition)))
								{
									elementSwapHint.Run ();
									elementTouchTween = touchedElementView.CreateTouchTween ();
									if (elementTouchTween != null) {
										elementTouchTween
											.OnKill(()=>{elementTouchTween=null;})
											.Play ();
									}
								}
								touchedElementView = null;
	                        }
	                    }
	                }
				}
	        }
			isUpdatingOnTouch = false;
	    }
    }

    private IEnumerator callElementSwapCommand(ElementSwapCommand swapCommand, ElementSwapData data)
	{
		// Waits one frame before executing. The result picks the sound: swipe when the command
		// accepts, non-swipe when it refuses or is null.
		yield return null;
		if (swapCommand != null && swapCommand.Execute (data)) {
			PlaySFX (sfxSwipe);
		} else {
			PlaySFX (sfxNonSwipe);
		}
	}

	private void replaceGridElementView(ElementReplaceData elementReplaceData)
	{
		// The source view is removed before the destination view is created from its data.
		DeleteElement(elementReplaceData.source);
		CreateElement(elementReplaceData.destination);
	}

	public ElementPhysicalLocation GetLocation(CellHolder holder)
	{
		// An undefined cell position counts as being in the air; any real cell counts as ground.
		return holder.rc == CellRC.Undefined ? ElementPhysicalLocation.AIR : ElementPhysicalLocation.GROUND;
	}

	public void onGridInitialized(GridData data)
	{
		// Must run before any position conversion, because gridSize and gridMiddle come from the
		// row and column counts here.
		this.rowCount = data.rowCount;
		this.columnCount = data.columnCount;

		this.gridSize = new Vector2(HDConst.GRID_CELL_SIZE.x * this.columnCount,
			HDConst.GRID_CELL_SIZE.y * this.rowCount);
		this.gridMiddle = this.gridSize / 2;

		// The cell layer and its two dump containers exist only when the grid has at least one
		// cell.
		if (data.cells.Count > 0)
		{
			// set cell root node as back layer
			var cellLayer = EnsureGridLayer (0);

            // Sort hierchy
            // 1. BackCell
            // 2. Element
            // 3. CornerCell
            GameObject backdump = new GameObject("Back Dump");
            backdump.transform.SetParent(cellLayer.transform);
            backdump.transform.localScale = Vector3.one;

            GameObject cornerdump = new GameObject("Corner Dump");
            cornerdump.transform.SetParent(cellLayer.transform);
            cornerdump.transform.localScale = Vector3.one;

			for (int i = 0; i < data.cells.Count; i++)
			{
				var cellData = data.cells[i];
                createCell(cellData, cellLayer.transform, backdump.transform, cornerdump.transform);
			}

            // Moving the dumps after all cells, corner dump last, keeps both drawn after the
            // cells, with corner parts over back parts.
            backdump.transform.SetAsLastSibling();
            cornerdump.transform.SetAsLastSibling();
        }

        if (data.elements != null)
	    {
	    	var elements = data.elements;
			foreach(var elementData in elements)
			{
				// Each created element is snapped to its location; null results from invalid
				// tokens are skipped.
				var elementView = this.CreateElement (elementData);
				if (elementView != null)
				{
					elementView.UpdateLocation ();
				}
			}
	    }
	}

    public GameObject createCell(CellData cellData, Transform parent, Transform backDump, Transform cornerDump)
	{
		GameObject gCell = null;
		// Returns null when the prefab or the parent is missing. Cells without an HDCellView are
		// placed but not initialised.
		if (parent != null && cellPrefab != null)
		{
			gCell = Instantiate(cellPrefab, parent);
			if (gCell != null)
			{
                gCell.transform.position = convertToPosition(cellData.rc);
                var cell = gCell.GetComponent<HDCellView>();
				if (cell != null)
				{
					cell.init(cellData, backDump, cornerDump);
				}
			}
		}
		return gCell;
	}

	public void onElementCreatingStart(ElementData elementData)
	{
		CreateElement(elementData);
	}

	/// <summary>
	/// Pearl version: the swap happens at once, with no shrink of the source. Only the new element
	/// punches before onComplete. When the source object is missing or onReplacingComplete is null,
	/// neither callback runs.
	/// </summary>
	private void PlayPearlReplaceAnimation(ElementReplaceData replaceData, TweenCallback onReplacingComplete, TweenCallback onComplete)
	{
		GameObject destinationGo = this.getElement (replaceData.source);
		if (destinationGo != null && destinationGo.transform != null && onReplacingComplete != null)
		{
			onReplacingComplete.Invoke ();

			GameObject sourceGo= this.getElement (replaceData.destination.token);
			if (sourceGo != null && sourceGo.transform != null) {
				sourceGo.transform.
				DOPunchScale(HDConst.ELEMENT_SCALE_PUNCH, 0.05f, 1, 1f)
					.SetAutoKill()
					.OnComplete(onComplete)
					.Play();
			}
		}
	}

	/// <summary>
	/// The source shrinks to zero over 0.05 s. The swap and the punch of the new element happen in
	/// that tween's completion. Without onReplacingComplete only the shrink plays, and onComplete
	/// never runs.
	/// </summary>
	private void PlayElementReplaceAnimation(ElementReplaceData replaceData, TweenCallback onReplacingComplete, TweenCallback onComplete)
	{
		GameObject destinationGo = this.getElement (replaceData.source);
		if (destinationGo != null && destinationGo.transform != null) {
			var scaleTween = destinationGo.transform
				.DOScale (Vector3.zero, 0.05f);
			if (onReplacingComplete != null) {
				scaleTween.OnComplete (() => {
					onReplacingComplete.Invoke ();

					GameObject sourceGo = this.getElement (replaceData.destination.token);
					if (sourceGo != null && sourceGo.transform != null) {
						sourceGo.transform.
						DOPunchScale (HDConst.ELEMENT_SCALE_PUNCH, 0.05f, 1, 1f)
							.SetAutoKill ()
							.OnComplete (onComplete)
							.Play ();
					}
				});
			}
			scaleTween
				.SetAutoKill ()
				.Play ();
		}
	}

	public void onElementReplacing(ElementReplaceData replaceData)
	{
		// Clam pearls skip the shrink. Both paths report both tokens complete only after the new
		// element's punch ends.
		if(replaceData.destination.type == ElementType.CLAM_PEARL) {
			this.PlayPearlReplaceAnimation (replaceData,
				onReplacingComplete:()=> {
					replaceGridElementView (replaceData);
				},
				onComplete:()=> {
					this.SetElementActionComplete(replaceData.source);
					this.SetElementActionComplete(replaceData.destination.token);
				});
		} else {
			this.PlayElementReplaceAnimation (replaceData,
				onReplacingComplete:()=> {
					replaceGridElementView (replaceData);
				},
				onComplete:()=> {
					this.SetElementActionComplete(replaceData.source);
					this.SetElementActionComplete(replaceData.destination.token);
				});
		} 
		// Creating any booster type plays the bomb-created sound, whichever animation path was
		// taken.
		if(replaceData.destination.type == ElementType.BOOSTER_STRIPE_HORIZONTAL || replaceData.destination.type == ElementType.BOOSTER_STRIPE_VERTICAL
			|| replaceData.destination.type == ElementType.BOOSTER_DIAGONALS || replaceData.destination.type == ElementType.BOOSTER_SQUARE
			|| replaceData.destination.type == ElementType.BOOSTER_SUPER_COLOR || replaceData.destination.type == ElementType.BOOSTER_FLYER)
		{
			PlaySFX(sfxBombCreated);
		}
	}

	public void OnElementsTransforming(IEnumerable<Token> originElementGroup, ElementData destinationElement)
	{
		// All origin views move to the destination cell together over 0.125 s. After that they are
		// removed, and the new element is created and punched. Origins with no view are left out
		// of the animation but are still reported complete.
		var animSequence = DOTween.Sequence();
		var destinationPosition = convertToPosition (destinationElement.Holder);
		var originViewList = new List<ElementViewAbstract> ();
		foreach (var originElementToken in originElementGroup)
		{
			ElementViewAbstract originElementView = GetElementView (originElementToken);
			if (originElementView != null && originElementView.transform != null) {
				animSequence.Join (originElementView.transform.DOMove (destinationPosition, 0.25f/2));
				originViewList.Add (originElementView);
			}
		}
		animSequence
			.OnComplete(()=> {
				foreach( var originView in originViewList)
				{
					// Remove lets a view handle its own removal; when it returns false the view is
					// deleted here.
					if (!originView.Remove ()) {
						DeleteElement (originView);
					}
				}
				ElementViewAbstract specialElementView = CreateElement(destinationElement);
				if (specialElementView != null && specialElementView.transform != null) {
					specialElementView.transform 
						.DOPunchScale(HDConst.ELEMENT_SCALE_PUNCH, 0.25f/2, 1, 1f)
						.OnComplete(()=> {
							// The origins and the new element are reported complete only after the
							// punch ends.
							foreach(var origin in originElementGroup)
							{
								this.SetElementActionComplete(origin);
							}
							specialElementView.UpdateLocation ();
							this.SetElementActionComplete(specialElementView.Token);
						});
				}
			})
			.Play();
		if(destinationElement.type == ElementType.BOOSTER_STRIPE_HORIZONTAL || destinationElement.type == ElementType.BOOSTER_STRIPE_VERTICAL
			|| destinationElement.type == ElementType.BOOSTER_DIAGONALS || destinationElement.type == ElementType.BOOSTER_SQUARE
			|| destinationElement.type == ElementType.BOOSTER_SUPER_COLOR || destinationElement.type == ElementType.BOOSTER_FLYER)
		{
			PlaySFX(sfxBombCreated);
		}
	}

    public void CompleteElementRemove(ElementViewAbstract elementView)
	{
		if (elementView != null)
		{
			this.DeleteElement(elementView);
		    // The token is read after DeleteElement, which only drops the map entry, so it is
		    // still available for the report.
		    this.SetElementActionComplete(elementView.Token);
		}
	}

	public void FlyAwayElement(Token elementToken)
	{
		var elementView = GetElementView (elementToken);
		if (elementView != null) {
			elementView.startFlyingAway ();
			PlayMatchSFX ();
		}
	}

	public void ClearElement(Token elementToken, GoalData? goalData = null)
	{
		var elementView = GetElementView (elementToken);
		if (elementView != null) {
			// Tries in order: a throw into the current objective when goal data is given, then the
			// view's own Remove, then a destroy animation with a sound chosen by element type.
			bool didThrow = false;
			if (goalData != null) {
				if (ObjectiveAbstractView.current != null) {
					didThrow = ObjectiveAbstractView.current.ThrowElementIntoGoal (elementView, goalData.Value);
				}
			}
			if (!didThrow) {
				didThrow = elementView.Remove ();
			}
			if (!didThrow)
			{
				elementView.startDestroying();
				// Square bombs and the other booster types have their own activation sounds;
				// everything else plays the match clip.
				if (elementView.ElementType == ElementType.BOOSTER_SQUARE) {
					PlaySFX(sfxBombActivated);
				} else if (elementView.ElementType == ElementType.BOOSTER_STRIPE_HORIZONTAL || elementView.ElementType == ElementType.BOOSTER_STRIPE_VERTICAL ||
					elementView.ElementType == ElementType.BOOSTER_DIAGONALS || elementView.ElementType == ElementType.BOOSTER_SUPER_COLOR ||
					elementView.ElementType == ElementType.BOOSTER_FLYER) {
					PlaySFX(sfxStripeActivated);
				} else {
					PlayMatchSFX();
				}
			} else {
				PlayMatchSFX();
			}
		} else {
			DeleteElement (elementToken);
		}
	}

	public void OnElementSelectedSpecial (Token elementToken) {
		var elementView = GetElementView (elementToken);
		if (elementView != null && elementView.transform != null) {
			elementView.OnSelectedSpecial ();
		}
	}

	public void SwapElements(ElementSwapData elementSwapData)
	{
		var origin = GetElementView(elementSwapData.origin);
		var destination = GetElementView(elementSwapData.destination);
		// Both views are raised to the air state for the duration of the swap.
		if (origin != null && origin.transform != null && destination != null && destination.transform != null){
			origin.UpdatePhysicalLocation(ElementPhysicalLocation.AIR);
			destination.UpdatePhysicalLocation(ElementPhysicalLocation.AIR);
			int originIndex = origin.transform.GetSiblingIndex ();
			int destinationIndex = destination.transform.GetSiblingIndex ();
			// When origin comes first they exchange sibling indices, so the draw order flips.
			// Otherwise the order is left as it is.
			if (originIndex <= destinationIndex) {
				destination.transform.SetSiblingIndex (originIndex);
				origin.transform.SetSiblingIndex (destinationIndex);
			}
			// Duration grows with distance at 0.11 s per world unit; views 2 units apart swap in
			// 0.22 s.
			var duration = TransformMoveDuration (0.11f, origin.transform.position, destination.transform.position);
			DOTween.Sequence ()
				.Append (origin.transform.DOMove (destination.transform.position, duration))
				.Join (destination.transform.DOMove (origin.transform.position, duration))
				.OnComplete (() => {
					// Both holders are read before either UpdateLocation call, so neither call can
					// see a holder the other has already changed.
					CellHolder originHolder = origin.Holder;
					CellHolder destinationHolder = destination.Holder;
					origin.UpdateLocation (destinationHolder);
					destination.UpdateLocation (originHolder);
					this.SetElementActionComplete (origin.Token);
					this.SetElementActionComplete (destination.Token);
					// Notifies the swap command only after both tokens have been reported
					// complete.
					elementSwapCommand.onSwapFinish (elementSwapData);
				});
		}
	}

	public float TransformMoveDuration (float duration, Vector3 startPosition, Vector3 endPosition)
	{
		// Scales a per-unit duration by the distance between the two points.
		return ((duration) * (Vector3.Distance (startPosition, endPosition)));
	}

	public void OnElementSwapRefused(ElementSwapData swapData) {
		var origin = GetElementView(swapData.origin);
		var destination = GetElementView(swapData.destination);
		if (origin != null && origin.transform != null && destination != null && destination.transform != null){
			Vector3 directionVector = destination.transform.position - origin.transform.position;
			// Each view is nudged 7 units toward the other along the normalised direction and
			// springs back over 0.2 s, after which both snap to their own cells.
			Vector3 punchPower = 7f * (directionVector / directionVector.magnitude);
			DOTween.Sequence ()
				.Append (origin.transform.DOPunchPosition (punchPower, 0.2f, 1, 1f, false))
				.Join (destination.transform.DOPunchPosition (-1f * punchPower, 0.2f, 1, 1f, false))
				.OnComplete (() => {
					origin.UpdateLocation ();
					destination.UpdateLocation ();
					this.SetElementActionComplete (swapData.origin);
					this.SetElementActionComplete (swapData.destination);
				})
				.SetAutoKill ()
				.Play ();
		}
	}

	public void OnElementSwapRefusedSpecial(Token elementToken){
		var elementView = GetElementView (elementToken);
		if (elementView != null && elementView.transform != null) {
			elementView.OnSwapRefusedSpecial();
		}
	}

	/// <summary>
	/// Same index shift as getElementLayer.
	/// </summary>
	private GameObject EnsureGridLayer(ElementLayer elementLayer)
	{
		return EnsureGridLayer (1 + (int) elementLayer);
	}

	private GameObject EnsureGridLayer(int layer)
	{
		var gameObject = this.getLayer (layer);
		if (gameObject == null)
		{
			// Creates a missing layer from the layer-view prefab. Setting its sibling index to the
			// layer number keeps layer order matching draw order. Returns null if the prefab
			// cannot be loaded.
			var prefab = Resources.Load<GameObject>(Path.Combine("prefab", "layer-view"));
			if (prefab != null) {
				gameObject = Instantiate (prefab, transform);
				gameObject.transform.localScale = Vector3.one;
				gameObject.transform.SetSiblingIndex (layer);
				this.setLayer(gameObject, layer);
			}
		}
		return gameObject;
	}

	/// <summary>
	/// Places the view in the layer named by its data, at the given position or at its holder's
	/// cell. SetAsFirstSibling draws it behind views already in that layer.
	/// </summary>
	private ElementViewAbstract CreateElement(ElementData elementData, Vector3? position = null)
    {
        ElementViewAbstract view = null;

		var layer = EnsureGridLayer (elementData.layer);
		if (layer != null)
		{
			view = CreateElement (elementData, layer.transform);
			if (view != null)
			{
				view.transform.position = position ?? convertToPosition(elementData.Holder);
				view.transform.SetAsFirstSibling();
			}
		}

		return view;
    }

	private ElementViewAbstract CreateElement(ElementData data, Transform parent)
    {
		ElementViewAbstract view = null;
		// Invalid tokens and missing parents give null before anything is taken from the pool.
		if (data.token.isValid() && parent != null)
        {
            view = GetElementInstance(data.type, parent);
            if (view != null) {
                view.init(data);
                view.transform.localPosition = Vector3.zero;
                // Retaining views and views with a container take their child from data.child. An
                // existing child view is reused and reparented, otherwise one is built. The
                // child's holder is set to undefined, which GetLocation reports as air.
                if (view is ElementRetainAbstractView) {
                    var child = EnsureElement((ElementData)data.child, view.transform);
                    if (child != null) {
                        (view as ElementRetainAbstractView).RetainElement(child);
                        child.UpdateLocation(CellHolder.Undefined);
                    }
                } else if (view.HasContainer()) {
                    var child = EnsureElement((ElementData)data.child, view.transform);
                    if (child != null) {
                        view.SetContainer(child);
                        child.UpdateLocation(CellHolder.Undefined);
                    }
                }
            }
		}
		return view;
    }

    /// <summary>
    /// Reuses an existing view by moving it under the new parent; only untracked tokens get a new
    /// view.
    /// </summary>
    private ElementViewAbstract EnsureElement(ElementData data, Transform parent) {
        ElementViewAbstract elementView = GetElementView(data.token);
        if (elementView == null) {
            elementView = CreateElement(data, parent);
        } else {
            elementView.transform.SetParent(parent);
        }
        return elementView;
    }

    public void onElementMoved(bool isWaterTrack = false)
	{
        // Drains the route queue and starts one coroutine per route, then raises the match clip
        // index for the next cascade wave.
        while (elementRouteMap.Count() > 0)
        {
            var elementRouteData = elementRouteMap.PopElementRoute();
            StartCoroutine(
                onElementMovedCoroutine(elementRouteData, isWaterTrack)
            );
        }

		IncreaseMatchSFX ();
    }

    private IEnumerator onElementMovedCoroutine(ElementRouteMap.ElementRouteData data, bool isWaterTrack = false)
    {
        // Waits a frame before resolving the view so that creation happens after the current
        // frame's work.
        yield return null;

        ElementData elementData = data.element.toElementData();

        ElementViewAbstract element = GetElementView(elementData.token);
        // Create element in first route
        if (element == null)
        {
            // A new element appears at the first cell of its route. That cell is removed so the
            // element does not move to the spot it starts on.
            var startCellHolder = data.route[0];
            data.route.RemoveAt(0);   // we dont need the first route no more

            element = CreateElement(elementData, convertToPosition(startCellHolder));
        }

        // One more frame passes between creating the view and setting it moving.
        yield return null;

        element.route = data.route;
        element.startMoving(isWaterTrack);
    }

	public void onElementBeforeSpread(ElementData data)
	{
		var element = GetElementView(data.token);
		if (element != null)
		{
			element.OnBeforeSpread();
		}
	}

	public void OnElementSwapHinted(IEnumerable<Token> elementGroup)
	{
		elementSwapHint.Run(elementGroup);
	}

	public void OnGridEnabled(bool enabled, int movesLeft)
	{
		// Disabling only blocks input. Enabling shows praise chosen from the combo count and
		// resets it: above 7 Amazing, 6 to 7 Excellent, 4 to 5 a random pick; 3 or less shows
		// nothing.
		gridIsEnabled = enabled;
		if(enabled) {
			if (matchSFXIndex > 7) {
				gAmazing.transform.localPosition = Vector3.zero;
				DOTween.Sequence ()
					.Append (gAmazing.transform.DOScale (Vector3.one, 0.3f).SetEase (Ease.OutBack))
					.AppendCallback(() => {
						if (!AudioSFX.muted) {
							sfxAmazing.Play();
						}
						DOTween.Sequence ()
							.SetDelay (0.3f)
							.Append (gAmazing.transform.DOScale (Vector3.zero, 0.3f).SetEase (Ease.InBack))
							.AppendCallback(() => {
								gAmazing.transform.localPosition = vTextPosOutsideScreen;
							});

					});
			} else if (matchSFXIndex > 5) {
				gExcellent.transform.localPosition = Vector3.zero;
				DOTween.Sequence ()
					.Append (gExcellent.transform.DOScale (Vector3.one, 0.3f).SetEase (Ease.OutBack))
					.AppendCallback(() => {
						if (!AudioSFX.muted) {
							sfxExcellent.Play();
						}
						DOTween.Sequence ()
							.SetDelay (0.3f)
							.Append (gExcellent.transform.DOScale (Vector3.zero, 0.3f).SetEase (Ease.InBack))
							.AppendCallback(() => {
								gExcellent.transform.localPosition = vTextPosOutsideScreen;
							});
						
					});
			} else if (matchSFXIndex > 3) {
				GameObject gText = gAwesome;
				// Range with ints excludes the maximum, so r is 0, 1 or 2. A value of 2 keeps
				// gAwesome, and the sound choice below uses the same r.
				int r = UnityEngine.Random.Range (0, 3);
				if (r == 0) {
					gText = gCool;
				} else if (r == 1) {
					gText = gGoodMove;
				}
				gText.transform.localPosition = Vector3.zero;
				DOTween.Sequence ()
					.Append (gText.transform.DOScale (Vector3.one, 0.3f).SetEase (Ease.OutBack))
					.AppendCallback(() => {
						if (!AudioSFX.muted) {
							if (r == 0) {
								sfxCool.Play();
							} else if (r == 1) {
								sfxGoodMove.Play();
							} else {
								sfxAwesome.Play();
							}
						}
						DOTween.Sequence ()
							.SetDelay (0.3f)
							.Append (gText.transform.DOScale (Vector3.zero, 0.3f).SetEase (Ease.InBack))
							.AppendCallback(() => {
								gText.transform.localPosition = vTextPosOutsideScreen;
							});
						
					});
			}
			ResetMatchSFX ();
		}
	}

	public void OnGridShufflingBegin(IEnumerable<Token> tokens, TweenCallback onComplete)
	{
		StartCoroutine(DoGridShuffling(tokens, onComplete));
	}

	/// <summary>
	/// The shuffle's completion phase needs two things that can arrive in either order: the begin
	/// animation's callback and the shuffled data from OnGridShufflingComplete.
	/// </summary>
	IEnumerator DoGridShuffling(IEnumerable<Token> tokens, TweenCallback onComplete)
	{
		this.shuffledElements = null;

		var isShuffling = false;

		this.gridShuffleAnimation.Begin(tokens, ()=>{ isShuffling = true; });

		yield return new WaitUntil(()=> isShuffling && this.shuffledElements != null);

		this.gridShuffleAnimation.Complete(this.shuffledElements, onComplete);
	}

	public void OnGridShufflingComplete(IEnumerable<ElementData> elementGroup)
	{
		this.shuffledElements = elementGroup;
	}

	public void onElementChanged(ElementData elementData)
	{
		ElementViewAbstract elementView = GetElementView(elementData.token);
		if (elementView != null) {
			elementView.onChanged (elementData);
		}
	}

	public void SetElementTarget(Token elementToken, Token targetToken)
	{
		ElementViewAbstract elementView = GetElementView(elementToken);
		if (elementView != null) {
			elementView.SetTarget (targetToken);
		}
	}

	public void ThrowElementIntoGoal(Token elementToken, GoalData goalData) {
		ThrowElementIntoGoal (GetElementView (elementToken), goalData);
	}

	public void ThrowElementIntoGoal(ElementViewAbstract elementView, GoalData goalData) {
		if (elementView != null) {
			if (ObjectiveAbstractView.current) {
				ObjectiveAbstractView.current.ThrowElementIntoGoal (elementView, goalData);
			}
		}
	}

	public void SpreadElements(Token originToken, List<ElementData> spreadElements, List<Token> replaceElements, TweenCallback replaceCallBack)
	{
		var originGameObject = this.getElement (originToken);
		// Pairs spreadElements[i] with replaceElements[i] by index, and replaceElements needs at
		// least as many entries. Targets without a view are skipped.
		if (originGameObject != null && spreadElements != null && spreadElements.Count > 0 && replaceElements != null && replaceElements.Count > 0) {
			var spongeElement = originGameObject.GetComponent<ElementViewAbstract>();
			var spreadSequence = DOTween.Sequence().Pause ();
			for (int i = 0, count = spreadElements.Count; i < count; i++)
			{
				var spreadElementData = spreadElements[i];
				var replaceGameObject = this.getElement (replaceElements [i]);
				if (replaceGameObject != null && replaceGameObject.gameObject != null) {
					var sourcePosition = originGameObject.transform.localPosition;
					var offsetPosition = Vector3.zero;
					var delayTime = 0.0f;
					// Bubble sponges launch their first three items from fixed offsets, staggered
					// 0.01 + 0.03·i s (i = 2 starts at 0.07 s). Geysers launch from the cell's
					// top-left corner after 0.75 s.
					if (spongeElement is ElementBubbleSpongeView) {
						if (i == 0) {
							offsetPosition = new Vector3 (-9.0f, 21.7f);
						} else if (i == 1) {
							offsetPosition = new Vector3 (23.1f, 13.6f);
						} else if (i == 2) {
							offsetPosition = new Vector3 (3.5f, -2.4f);
						}
						sourcePosition = originGameObject.transform.localPosition + offsetPosition;
						delayTime = 0.01f + i * 0.03f;
					} else if (spongeElement is ElementGeyserView) {
						sourcePosition = originGameObject.transform.localPosition + new Vector3 (-HDConst.GRID_CELL_SIZE.x * 0.5f, HDConst.GRID_CELL_SIZE.y * 0.5f);
						delayTime = 0.75f;
					}
					var destinationPosition = replaceGameObject.transform.position;
					// Every flight is joined into one paused sequence, so they run in parallel.
					// The replace callback is appended after the longest one ends.
					spreadSequence
						.Join (DOTween.Sequence()
							.SetDelay (delayTime)
							.Append (spongeElement is ElementGeyserView ? SpreadElementGeyser (spreadElementData, sourcePosition, destinationPosition) : SpreadElement (spreadElementData, sourcePosition, destinationPosition)));
				}
			}
			if (replaceCallBack != null) {
				spreadSequence.AppendCallback (replaceCallBack);
			}
			spreadSequence.Play ();
		}
	}

	private Tween SpreadElement(ElementData spreadElementData, Vector3 startPosition, Vector3 endPosition)
	{
		Sequence tween = null;
		startPosition += Vector3.down * 6;
		// The flying copy gets a fresh token, so it is tracked apart from the element whose data
		// it shows.
		spreadElementData.token = Token.create ();
        var elementView = CreateElement(spreadElementData, this.transform.parent);
		if (elementView != null && elementView.gameObject != null)
		{
            var go = elementView.gameObject;
			// Starts 12 units below the given point at 35% scale and stays hidden until the
			// sequence runs. It then moves to the target while growing to full size over 0.5 s,
			// and is deleted at the end.
			go.transform.localPosition = startPosition + new Vector3 (0.0f, -6);
			go.transform.localScale = new Vector3 (0.35f, 0.35f, 1);
			go.SetActive (false);
			tween = DOTween.Sequence()
				.AppendCallback(()=> {
					go.SetActive(true);
				})
				.Append(go.transform.DOMove (endPosition, 0.5f)
					.SetEase(Ease.InSine))
				.Join(go.transform.DOScale (Vector3.one, 0.5f)
					.SetEase(Ease.OutBack))
                .AppendCallback(()=> {
					DeleteElement(elementView);
                });
		}
		return tween;
	}

	private Tween SpreadElementGeyser(ElementData spreadElementData, Vector3 startPosition, Vector3 endPosition)
	{
		Sequence tween = null;
		startPosition += Vector3.down * 6;
        // Geyser flight arcs: X moves linearly over 1 s while Y rises to 2 units above the higher
        // of start and end in 0.5 s, then falls to the target. The copy is deleted on arrival.
        var elementView = CreateElement(spreadElementData, this.transform.parent);
		if (elementView != null && elementView.gameObject != null)
		{
            var go = elementView.gameObject;
			go.transform.localPosition = startPosition + new Vector3 (0.0f, -6);
			go.transform.localScale = new Vector3 (0.35f, 0.35f, 1);
			go.SetActive (false);
			tween = DOTween.Sequence()
				.AppendCallback(()=> {
					go.SetActive(true);
				})
				.Append (go.transform.DOMoveX (endPosition.x, 1f))
				.Join (DOTween.Sequence ()
					.Append (go.transform.DOMoveY (Mathf.Max (go.transform.position.y, endPosition.y) + 2.0f, 0.5f).SetEase(Ease.OutSine))
					.Append (go.transform.DOMoveY (endPosition.y, 0.5f).SetEase(Ease.InSine)))
				.Join(go.transform.DOScale (Vector3.one, 1f)
					.SetEase(Ease.OutBack))
                .AppendCallback(()=> {
					DeleteElement(elementView);
                });
		}
		return tween;
	}

	public void SetElementPosition(ElementViewAbstract elementView, Vector3 position)
	{
		if (elementView != null && elementView.transform != null) {
			// Reparents the view into the layer of its current holder, then moves it to the given
			// world position behind its layer siblings.
			var layer = EnsureGridLayer (elementView.Holder.layer);
			if (layer != null) {
				elementView.transform.SetParent (layer.transform);
				elementView.transform.position = position;
				elementView.transform.SetAsFirstSibling ();
			}
		}
	}

	public void DeleteCage(Token cageToken)
	{
		ElementViewAbstract elementView = GetElementView(cageToken);
		if (elementView != null) {
			elementView.startDestroying ();
		}
	}

	private void SetYouWinVisible(bool value = true) {
		// Visibility is encoded purely by position; see IsYouWinVisible.
		gYouWin.transform.localPosition = value ? Vector3.zero : vTextPosOutsideScreen;
	}

	private bool IsYouWinVisible() {
		return gYouWin.transform.localPosition == Vector3.zero;
	}

	public CustomYieldInstruction ShowYouWin() {
		SetYouWinVisible ();
		// The returned instruction keeps a coroutine waiting until the closing callback moves the
		// text off screen: 0.3 s in, 0.3 s delay, 0.3 s out, about 0.9 s in all.
		var yieldInstr = new WaitWhile (() => {
			return IsYouWinVisible();
		});
		DOTween.Sequence ()
			.Append (gYouWin.transform.DOScale (Vector3.one * 1.4f, 0.3f).SetEase (Ease.OutBack))
			.AppendCallback(() => {
				if (!AudioSFX.muted) {
					sfxYouWin.Play();
				}
				DOTween.Sequence ()
					.SetDelay (0.3f)
					.Append (gYouWin.transform.DOScale (Vector3.zero, 0.3f).SetEase (Ease.InBack))
					.AppendCallback(() => {
						SetYouWinVisible(false);
					});
			});
		return yieldInstr;
	}

	public void SwapSpiderBetweenPlanks(Token spiderPlankToken, Token endPlankToken)
	{
		// Both tokens must belong to retaining views; otherwise nothing moves and no completion is
		// reported.
		ElementRetainAbstractView spider = GetElementView (spiderPlankToken) as ElementRetainAbstractView;
		ElementRetainAbstractView endPlank = GetElementView (endPlankToken) as ElementRetainAbstractView;
		if (spider != null && endPlank != null) {
			ElementViewAbstract spiderElement = spider.ReleaseElement ();
			if (spiderElement != null) {
                // The released element flies under the grid root, on top of its siblings, and is
                // retained by the target plank on arrival.
                spiderElement.transform.SetParent (this.transform);
                spiderElement.transform.SetAsLastSibling ();
				DOTween.Sequence ()
                    .Append (spiderElement.transform.DOMove (endPlank.transform.position, 0.5f))
					.AppendCallback (() => {
						endPlank.RetainElement (spiderElement);
						this.SetElementActionComplete(spiderElement.Token);
					});
			}
		}
	}

	/// <summary>
	/// Both boosters grow by 10% over 0.2 s, then the activator slides onto the booster in 0.25 s.
	/// The returned 0.45 s lets callers wait for the animation; it is 0 when either object is
	/// missing.
	/// </summary>
	public float AnimateCombiningOfBoosters(Token boosterToken, Token boosterActivatorToken)
	{
		float duration = 0;
		GameObject originGameObject = getElement (boosterToken);
		GameObject destinationGameObject = getElement (boosterActivatorToken);
		if (originGameObject != null && destinationGameObject != null) {
			originGameObject.transform.SetAsLastSibling ();
			Sequence sequence = DOTween.Sequence ().Pause ();
			Tweener scale1 = originGameObject.transform.DOScale (originGameObject.transform.localScale * 1.1f, 0.2f);
			Tweener scale2 = destinationGameObject.transform.DOScale (destinationGameObject.transform.localScale * 1.1f, scale1.Duration (true));
			Tweener move = destinationGameObject.transform.DOLocalMove (originGameObject.transform.localPosition, 0.25f).SetEase (Ease.OutSine);
			sequence
				.Append (scale1)
				.Join (scale2)
				.Append (move)
				.Play ();
			duration = sequence.Duration (true);
		}
		return duration;
	}

	public static void ShuffleList(IList list)
	{
		int n = list.Count;
		// Fisher-Yates shuffle: Next(n + 1) picks from 0..n inclusive, so each position can keep
		// its item. Lists of 0 or 1 items are left unchanged.
		while (n > 1) {
			n--;
			int k = rng.Next(n + 1);
			var value = list[k];
			list[k] = list[n];
			list[n] = value;
		}
	}

	public void ShootRainbow(Token supercolorToken, List<Token> elementTokenList, TweenCallback onComplete)
	{
		var supercolorView = GetElementView (supercolorToken);
		Vector3 startPos = supercolorView.transform.position;
		var positionList = new List<Vector3> (elementTokenList.Count);
		foreach (var elementToken in elementTokenList)
		{
			var pos = GetElementPosition (elementToken);
			if (pos != null) {
				positionList.Add (pos.Value);
			}
		}

		// With no target positions the supercolor only pulses and shrinks, then is destroyed and
		// onComplete runs.
		if (positionList.Count == 0) {
			DOTween.Sequence ()
				.Append (supercolorView.transform.DOScale (Vector3.one * 1.2f, 0.5f).SetEase (Ease.OutBack))
				.Append (supercolorView.transform.DOScale (Vector3.zero, 0.25f).SetEase (Ease.InBack))
				.OnComplete (()=> {
					supercolorView.startDestroying();
					if (onComplete != null)
					{
						onComplete();
					}
				});
			return;
		}

		ShuffleList (positionList);

		// The glow stops 0.08 s per target plus 0.9 s after the call; five targets stop it at 1.3
		// s. It is recycled a second later, and the supercolor is destroyed and onComplete runs at
		// that stop point.
		ParticleSystem ps = ObjectPoolManager.instance.SpawnFromPool ("ps-rainbow-glow", startPos).GetComponent<ParticleSystem> ();
		var psMain = ps.main;
		psMain.startColor = Utils.GetElementColor (ElementColor.RED);
		DOTween.Sequence().SetDelay(positionList.Count * 0.08f + 0.9f)
			.AppendCallback(() => {
				ps.Stop ();
				DOTween.Sequence().SetDelay(1f)
					.AppendCallback(() => {
						ObjectPoolManager.instance.Recycle(ps.gameObject);
					});
				supercolorView.startDestroying();
				if (onComplete != null)
				{
					onComplete();
				}
			});

		supercolorView.UpdatePhysicalLocation (ElementPhysicalLocation.AIR);
		// Endless incremental rotation; the DOKill after the final shrink stops it and resets the
		// rotation.
		supercolorView.transform
			.DORotate (new Vector3 (0, 0, -100), 1f, RotateMode.Fast)
			.SetEase (Ease.Linear)
			.SetLoops (-1, LoopType.Incremental);
		supercolorView.transform
			.DOScale (Vector3.one * 1.2f, 0.5f).SetEase (Ease.OutBack)
			.OnComplete (()=> {
				// Starts at -1 so the first increment yields 0. Beams leave every 0.08 s after the
				// 0.5 s grow, each hit effect spawns 0.3 s after its beam, and the supercolor
				// shrinks once the last hit has spawned.
				int i = -1;
				foreach (var endPos in positionList)
				{
					i++;
					DOTween.Sequence().SetDelay(i * 0.08f)
						.AppendCallback(() =>
							{
								var ps2 = ObjectPoolManager.instance.SpawnFromPool ("ps-rainbow-beam", startPos).GetComponent<PsRainbowBeam> ();
								ps2.Init (endPos - startPos, Utils.GetElementColor (ElementColor.RED));
								StartCoroutine(RainbowBeamCurve(ps2.gameObject, ps2.transform.position, endPos));
								DOTween.Sequence().SetDelay(0.4f)
									.AppendCallback(() => {
										ps2.DisableGlow();
										DOTween.Sequence().SetDelay(1f)
											.AppendCallback(() => {
												ObjectPoolManager.instance.Recycle(ps2.gameObject);
											});
									});
							});
					DOTween.Sequence().SetDelay(i * 0.08f + 0.3f)
						.AppendCallback(()=>{
							ObjectPoolManager.instance.SpawnFromPool ("ps-rainbow-hit", endPos);
						});
				}
				DOTween.Sequence().SetDelay(positionList.Count * 0.08f + 0.3f)
					.Append(supercolorView.transform.DOScale (Vector3.zero, 0.25f).SetEase (Ease.InBack))
					.AppendCallback(() => {
						supercolorView.transform.DOKill();
						supercolorView.transform.DORotate(Vector3.zero, 0f, RotateMode.Fast);
					});
			});
	}

	IEnumerator RainbowBeamCurve(GameObject gBeam, Vector3 startPos, Vector3 endPos)
	{
		float startedTime = Time.time;
		float duration = 0.4f;

		// The control point sits 30% of the way from start to end and is pushed sideways by 0.3
		// times the distance, which bends the beam. The loop snaps to endPos once 0.4 s have
		// passed.
		Vector3 controlPos = (startPos * 0.7f + endPos * 0.3f);
		controlPos += 0.3f * Vector3.Distance (startPos, endPos) * (new Vector3(startPos.y - endPos.y, endPos.y - startPos.x, 0).normalized);

		while (true)
		{
			float progress = Time.time - startedTime;
			if (progress >= duration) {
				gBeam.transform.position = endPos;
				break;
			} else {
				gBeam.transform.position = Utils.CalculateQuadraticBezierPoint (startPos, controlPos, endPos, progress / duration);
			}
			yield return null;
		}
	}

	public void AnimateBoosterFlyer(Token flyerToken, Token boosterToken, IEnumerable<CellHolder> defeatCellHolderCollection, TweenCallback onHitNearestCells, TweenCallback onTakeoff, TweenCallback<CellHolder> onComplete)
	{
		var sequence = DOTween
			.Sequence()
			.Pause();
		// The flyer is lifted to the air state and drawn on top. A second booster first slides
		// onto the flyer's spot in 0.25 s and is destroyed there unless it is itself a flyer.
		var flyer = GetElementView(flyerToken) as ElementBombFlyerView;
        var startPosition = flyer.transform.position;
        flyer.transform.SetAsLastSibling();
		flyer.UpdatePhysicalLocation(ElementPhysicalLocation.AIR);
		ElementBombFlyerView secondFlyer = null;
		var secondBooster = GetElementView(boosterToken);
		if (secondBooster != null)
        {
			secondFlyer = secondBooster as ElementBombFlyerView;
            secondBooster.transform.SetAsFirstSibling();
            secondBooster.UpdatePhysicalLocation(ElementPhysicalLocation.AIR);
			var ballonTween = secondBooster.transform.DOMove(startPosition, 0.25f);
            if (secondFlyer == null)
            {
    			ballonTween.OnComplete(() => { secondBooster.startDestroying(); });
            }
			sequence.Append(ballonTween);
        }
		sequence.AppendCallback(()=>
		{
			var number = 0;
			// One flight per target cell: index 0 uses the main flyer, index 1 the second flyer,
			// and later indexes take fresh pooled flyers at the start position. Each flight
			// reports its own target holder through onComplete.
			for (int i = 0, count = defeatCellHolderCollection.Count(); i < count; i ++)
			{
				if (i == 0) {
					flyer.transform.SetAsLastSibling ();
					number = flyer.transform.GetSiblingIndex ();
				} else {
					//because this section start from second loop
					if (i == 1) {
						flyer = secondFlyer;
						flyer.transform.SetSiblingIndex (number);
					} else {
						flyer = GetElementInstance (ElementType.BOOSTER_FLYER, GetTopLayer()) as ElementBombFlyerView;
						flyer.init (default(ElementData));
						flyer.transform.position = startPosition;
						flyer.transform.SetSiblingIndex (number);
					}
				}
				var defeatCellHolder = defeatCellHolderCollection.ElementAt(i);
				var defeatPosition = this.convertToPosition (defeatCellHolder);
				StartCoroutine (flyer.StartFlying (i, count, defeatPosition, onHitNearestCells, onTakeoff, ()=> {
					onComplete (defeatCellHolder);
				}));
			}
		});
		sequence.Play();
	}

	public ElementViewAbstract GetElementInstance(ElementType elementType, Transform parent)
	{
		// Every pooled instance gets a back-reference to this grid before it is returned.
		var instance = elementPool.getInstance(elementType, parent);
		if (instance != null) {
			instance.SetGrid (this);
		}
		return instance;
	}

	public void SetElementStatusActive(Token elementToken, bool value = true)
	{
		var elementView = GetElementView(elementToken);
		if (elementView != null)
		{
			elementView.SetStatusActive(value);
		}
	}

	public void SetElementActionComplete(Token elementToken)
	{
		// All completion reports go through the injected response command.
		this.elementResponseCommand.SetElementActionComplete(elementToken);
	}

	protected override void OnDestroy ()
	{
		// Both pools are cleaned before the base view tears down.
		this.elementPool.Clean ();
		this.elementDestroyViewPoolStore.Clean ();
		base.OnDestroy ();
	}

	public IPool<GameObject> GetElementDestroyViewPool(ElementDestroyView prototype, Transform parent, int capacity = 0)
	{
		// Pools are keyed by prototype in the store; capacity is passed on as given.
		return this.elementDestroyViewPoolStore.GetPool (prototype, parent, capacity);
	}

	public void SpreadBubble(Token spongeToken, ElementData bubble, CellHolder targetHolder)
	{
		// Only bubble sponges spread bubbles; any other view is ignored.
		var sponge = GetElementView (spongeToken);
		(sponge as ElementBubbleSpongeView)?.SpreadBubble (bubble, targetHolder);
	}

	public void TransformElement(Token originElementToken, ElementData destinationElementData)
	{
		var originElement = GetElementView (originElementToken);
		if (!originElement.Remove())
		{
			DeleteElement(originElement);
		}
		var specialElementView = CreateElement(destinationElementData);
		if (specialElementView != null && specialElementView.transform != null) {
			SetElementActionComplete (originElementToken);
			specialElementView.UpdateLocation ();
			SetElementActionComplete (specialElementView.Token);
		}
		if(destinationElementData.type == ElementType.BOOSTER_STRIPE_HORIZONTAL || destinationElementData.type == ElementType.BOOSTER_STRIPE_VERTICAL
			|| destinationElementData.type == ElementType.BOOSTER_DIAGONALS || destinationElementData.type == ElementType.BOOSTER_SQUARE
			|| destinationElementData.type == ElementType.BOOSTER_SUPER_COLOR || destinationElementData.type == ElementType.BOOSTER_FLYER)
		{
			PlaySFX(sfxBombCreated);
		}
	}

	public void SetElementBean(ElementData elementData)
	{
		// Does nothing when the token has no view.
		GetElementView (elementData.token)
			?.SetBean (elementData.hasBean);
	}

    public void Test_DEBUG()
    {
    }
}

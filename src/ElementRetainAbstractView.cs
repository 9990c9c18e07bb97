/*
 * Base view for elements that can hold another element view inside them. It draws itself on a top
 * image, and on a back image when the data carries an option element; both sprites come from the
 * injected sprite provider. Destruction plays a pooled effect from the grid view and waits
 * briefly. It then releases the held element back to the grid at this view's position before the
 * base finish runs. Kakapo feathers instead fly to their target on removal.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

using UI = UnityEngine.UI;
using System.Linq;

public abstract class ElementRetainAbstractView : ElementViewAbstract {	

	[SerializeField]
	public UnityEngine.GameObject BackImage;
	[SerializeField]
	public UnityEngine.GameObject TopImage;
	[SerializeField]
	private ElementDestroyView destroyPrefab;
	private const int DESTROY_VIEW_POOL_CAPACITY = 27;
	/// <summary>
	/// Shared destroy-effect pool taken from the grid view in init; it stays null until init runs.
	/// </summary>
	private strange.extensions.pool.api.IPool<UnityEngine.GameObject> elementDestroyViewPool;
	[SerializeField]
	private GameObject protege;
	/// <summary>
	/// The element currently held under protege; cleared when it is released.
	/// </summary>
	private ElementViewAbstract retainElement;
	[Inject]
	public ElementSpriteProvider elementSpriteProvider { get; set; }

	public enum ImageLayer {
		TOP,
		BACK
	}

	public override void init(ElementData elementData) {
		base.init(elementData);
		
		resetSprite(elementData);	
		
		// GridView에 pool이 있으면 그것을 사용.
		elementDestroyViewPool = gridView.GetElementDestroyViewPool(destroyPrefab, gridView.transform);
	}
	
	public override void onChanged(ElementData elementData) {		

		resetSprite(elementData);

        // If the child token maps to a bubble view, the bubble switches to its attached stage and
        // becomes this view's container.
        ElementBubbleView bubbleView = this.gridView.GetElementView(elementData.child.token) as ElementBubbleView;
        if (bubbleView)
        {
            bubbleView.SetStage(ElementBubbleView.Stage.ATTACH_TO_ELEMENT); 
            this.SetContainer(bubbleView);
        }
		base.onChanged(elementData);		
	}

	/// <summary>
	/// 파괴 애니메이션은 Grid에 구현되어 있을 것을 가정하고 여기선 재생만 시킴
	/// </summary>
	/// <returns> 재생 시 지연 시간을 리턴. 만약 애니메이션 실패라면 Zero Return. </returns>
	private float PlayDestructionAnimation() {

		// The 0.1 second delay is returned only when an effect actually played; the effect
		// instance goes back to the pool on its own completion, independent of this view.
		var delayTimeInSeconds = 0f;

		if(elementDestroyViewPool != null)
		{
			var destroyView = elementDestroyViewPool.GetInstance();
			if(destroyView != null)
			{
				destroyView.transform.position = this.transform.position;
				var view = destroyView.GetComponent<ElementDestroyView>();
				if(view != null)
				{
					view.Play();
					view.OnComplete(()=>{
						elementDestroyViewPool.ReturnInstance(destroyView);
					});
					delayTimeInSeconds = 0.1f;
				}
			}				
		}

		return delayTimeInSeconds;
	}

    /// <summary>
    /// 자식 오브젝트에 레이어 별 이미지가 구조되어있다는 가정하에 해당 게임 오브젝트를 리턴해줌
    /// </summary>
    protected virtual GameObject getImageGameObject(ImageLayer imageLayer = ImageLayer.TOP)
    {
		GameObject imageGameObject = null;

		switch(imageLayer)
		{
			case ImageLayer.TOP:
			{
				imageGameObject = TopImage;
			}
			break;
			case ImageLayer.BACK:
			{
				imageGameObject = BackImage;
			}
			break;
			default:
			break;
		}

		return imageGameObject;
	}
	

	public virtual UI.Image getImage(ElementRetainAbstractView.ImageLayer imageLayer = ImageLayer.TOP)
	{
		UI.Image image = null;
		var imageGameObjcet = getImageGameObject(imageLayer);
		if(imageGameObjcet != null){
			image = imageGameObjcet.GetComponent<UI.Image>();
		}
		return image;
	}	

	/// <summary>
    /// layer 별 image의 sprite 속성을 설정함.
    /// </summary>
	public virtual void setSprite(Sprite sprite, ImageLayer imageLayer = ImageLayer.TOP)
	{
		var image = getImage(imageLayer);
		if(image != null)
		{
			// Disabling the image for a null sprite hides the layer instead of drawing an empty
			// Image, which Unity UI renders as a plain rectangle.
			image.enabled = sprite != null;
			image.sprite = sprite;
		}
	}
	
	// ElementData를 입력받아 Sprite 갱신
	public virtual void resetSprite(ElementData elementData) {
		if (gameObject != null)
		{				
			// 자기 자신 그림 갱신
			var sprite = elementSpriteProvider.fetch(elementData);
			setSprite(sprite,ElementRetainAbstractView.ImageLayer.TOP);

			// 뒤에 깔리는 그림 갱싱 
			Sprite backSprite = null;
			// Without an option element the back sprite stays null, which hides the back layer.
			if(elementData.option.elementType != ElementType.NONE){
				backSprite = elementSpriteProvider.fetch(elementData.option);				
			}
			setSprite(backSprite,ElementRetainAbstractView.ImageLayer.BACK);
		}
	}

	public void resetAuxSprites(ElementData elementData) {
		
	}
	
	
	public override void startDestroying()
	{
        float delayTimeInSeconds = PlayDestructionAnimation();

        // With no effect played the finish runs at once; otherwise a coroutine waits for the
        // returned delay, which needs this GameObject to be active.
        if (delayTimeInSeconds > 0f) {
            StartCoroutine(CoroutineCompleteDestruction(delayTimeInSeconds)); 
        }
        else {
            onFinishDestroying();
        }
	}

    System.Collections.IEnumerator CoroutineCompleteDestruction(float delayInSeconds) {
        yield return new WaitForSeconds(delayInSeconds);
        onFinishDestroying();
    }

    public override bool Remove()
    {
        var result = false;

        // A feather with a known target position first grows to 1.2 over 0.3 s, then moves to the
        // target in 0.7 s while shrinking to 0.4. The different X and Y eases bend the path into a
        // curve, and the grid completes the removal at the end.
        if(this.ElementType == ElementType.KAKAPO_FEATHER)
        {
            var endPosition = gridView.GetElementPosition(this.TargetElementToken);

            if (endPosition.HasValue)
            {
                this.transform.SetAsLastSibling();   
                Sequence pingpongSequence = DOTween.Sequence();
                var remove = this.transform.DOScale(Vector3.one * 1.2f, 0.3f).SetEase(Ease.OutSine);
                pingpongSequence.Append(remove).AppendCallback(() => {
                    var move = this.transform.DOMoveX(endPosition.Value.x, 0.7f).SetEase(Ease.OutSine);
                    var move2 = this.transform.DOMoveY(endPosition.Value.y, 0.7f).SetEase(Ease.InSine);
                    var scale = this.transform.DOScale(Vector3.one * 0.4f, move.Duration()).SetEase(Ease.InSine);
                    Sequence pingpongSequence2 = DOTween.Sequence();
                    pingpongSequence2.Append(move);
                    pingpongSequence2.Join(move2);
                    pingpongSequence2.Join(scale).AppendCallback(delegate () 
                    {
                        gridView.CompleteElementRemove(this);
                        
                    });
            
                });

                result = true;
            }
        }

        // Other types, and feathers whose target has no position, fall back to the base removal.
        if (!result)
        {
            result = base.Remove();
        }

        return result;
    }

    public void RetainElement(ElementViewAbstract element)
    {
        if(element != null && element.transform != null)
        {
            this.retainElement = element;
            if(this.protege != null && this.protege.transform != null)
            {
                // Without a protege the element is still recorded but keeps its current parent.
                this.retainElement.transform.SetParent(this.protege.transform);
            }
        }
    }
    
    public ElementViewAbstract ReleaseElement()
    {
        ElementViewAbstract ret = null;

        if(ret == null && this.protege != null)
        {
            // The held element is returned only if it is still an active component below protege,
            // since GetComponentsInChildren skips inactive objects by default.
            var transformList = this.protege.GetComponentsInChildren<ElementViewAbstract>();
            foreach(var transform in transformList)
            {
                if(transform == this.retainElement)
                {
                    ret = transform;
                    this.retainElement = null;
                    break;
                }
            }
        }

        return ret;
    }

    public override void OnSelectedSpecial()
    {
        base.OnSelectedSpecial();

        // A selection is forwarded to the held element as well.
        if(retainElement != null) {
            retainElement.OnSelectedSpecial();
        }
    }
    
    protected override void onFinishDestroying() {
        // Before the base finish, the held element is released, placed at this view's world
        // position, moved to this view's holder, and its pending action is marked complete.
        var element = ReleaseElement();
        if(element != null)
        {
            this.gridView.SetElementPosition(element, this.transform.position);
            
            element.UpdateLocation(Holder);
            gridView.SetElementActionComplete(element.Token);
        }

        base.onFinishDestroying();
    }
}

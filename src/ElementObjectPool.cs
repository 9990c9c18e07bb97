/*
 * Keeps one GameObject pool per element type, and each pool fills itself by instantiating a prefab
 * from the prefab resource folder. Init registers the types once. getInstance hands out a view
 * tagged with its type, so returnInstance can find the same pool. Clean releases all pools and
 * providers and empties the map; Init must run again before any further request.
 */
using System;
using System.Collections.Generic;
using strange.extensions.pool.impl;
using strange.framework.api;
using strange.extensions.pool.api;
using UnityEngine;
using System.IO;

public sealed class ElementObjectPool
{
	// ------------------------------------------------
	// Member
	// ------------------------------------------------

	private Dictionary<ElementType, IPool<GameObject>> elementPoolMap = new Dictionary<ElementType, IPool<GameObject>>(new ElementTypeComparer());
	// ------------------------------------------------
	// Public Method
	// ------------------------------------------------
	public void Init()
	{
		// Simple
		{
			// SIMPLE and BLOCKER_COCOS load the same prefab but get separate pools, so instances
			// never move between the two types.
			addPool(ElementType.SIMPLE, "element-simple-view");
			addPool(ElementType.BLOCKER_COCOS, "element-simple-view");
		}
		
		// Booster
		{
			addPool(ElementType.BOOSTER_STRIPE_VERTICAL, "element-booster-stripe-vertical-view");
			addPool(ElementType.BOOSTER_STRIPE_HORIZONTAL, "element-booster-stripe-horizontal-view");
			addPool(ElementType.BOOSTER_DIAGONALS, "element-booster-stripe-diagonal-view");
			addPool(ElementType.BOOSTER_SQUARE, "element-booster-square-view");
			addPool(ElementType.BOOSTER_SUPER_COLOR, "element-booster-rainbow-view");
			addPool(ElementType.BOOSTER_FLYER, "element-booster-flyer-view");
		}
		
		// Color Jellies
		{
			addPool(ElementType.COLOR_FLOWER, "element-flower-color-view");
			addPool(ElementType.COLOR_CHANGING, "element-color-changing-view");
		}

		// Cage
		{
			addPool(ElementType.CAGE, "element-cage-view");
            addPool(ElementType.STEELCAGE, "element-steel-cage-view");
		}
		
		// Turtle
		{
			addPool(ElementType.SINKER_TURTLE, "element-turtle-view");
			addPool(ElementType.SINKER_SNAIL, "element-snail-view");
		}

		// Blockers
		{
			addPool(ElementType.BLOCKER_CHARGING_FLOWER, "element-charging-flower-view");
			addPool(ElementType.BLOCKER_BUSH, "element-bush-view");
			addPool(ElementType.BLOCKER_STONE, "element-stone-view");
			addPool(ElementType.BLOCKER_STONE_HEAD, "element-stone-head-view");
		}

		// SurpriseBox
		{
			addPool(ElementType.SURPRISE_BOX, "element-surprise-box-view");
		}

		// Clam
		{
			addPool(ElementType.CLAM, "element-clam-view");
			addPool(ElementType.CLAM_PEARL, "element-clam-pearl-view");
		}

		// Bee
		{
			addPool(ElementType.BEE, "element-bee-view");
		}

		// Honey
		{
			addPool(ElementType.BEE_HONEY, "element-honey-view");
		}

		// Jelly
		{
			addPool(ElementType.JELLY, "element-jelly-view");
		}

		// Crystal
		{
			addPool(ElementType.CHARGING_CRYSTAL, "element-charging-crystal-view");
		}

        // Ice
		{
			addPool(ElementType.ICE, "element-ice-view");
			addPool(ElementType.ICE_GENERATOR, "element-ice-generator-view");
		}

		// DrumBlocker
		{
			addPool(ElementType.BLOCKER_DJEMBE_DRUM, "element-djembe-drum-view");
		}

		// Egg
		{
			addPool(ElementType.EGG_NEST, "element-egg-nest-view");
			addPool(ElementType.EGG, "element-egg-view");
		}

		// Chest
		{
			addPool(ElementType.CHEST, "element-chest-view");
		}

		// Kakapo
		{
			addPool(ElementType.KAKAPO, "element-kakapo-view");
			addPool(ElementType.KAKAPO_FEATHER, "element-kakapo-feather-view");
		}

        // Torch
		{
			addPool(ElementType.TORCH, "element-torch-view");
		}

		// Calendar
		{
			addPool(ElementType.CALENDAR, "element-calendar-view");
		}

		// Bubble
		{
			addPool(ElementType.BUBBLE_SPONGE, "element-bubble-sponge-view");
			addPool(ElementType.BUBBLE, "element-bubble-view");
		}

		// Geyser
		{
			addPool(ElementType.GEYSER, "element-geyser-view");
		}

		//Spider
		{
			addPool(ElementType.SPIDER,"element-spider-view");
		}
		//Spider Plank
		{
			addPool(ElementType.SPIDER_PLANK,"element-spider-plank-view");
		}
		//Jelly Chain
		{
			addPool(ElementType.JELLY_CHAIN,"element-jelly-chain-view");
		}
		//Fruit Plate
		{
			addPool(ElementType.FRUIT_PLATE,"element-fruit-plate-view");
		}
		//Spreading Grass
		{
			addPool(ElementType.SPREADING_GRASS,"element-spreading-grass-view");
		}
		//Stone Rock
		{
			addPool(ElementType.STONE_ROCK,"element-stone-rock-view");
		}
		// Butterfly
		{
			addPool(ElementType.BUTTERFLY,"element-butterfly-view");
		}
		// Paper Lantern Lamp
		{
			addPool(ElementType.PAPER_LANTERN_LAMP,"element-paper-lantern-view");
		}
		// Firefly Jar
		{
			addPool(ElementType.FIREFLY_JAR,"element-firefly-jar-view");
		}
		// Steel Plate
		{
			addPool(ElementType.STEEL_PLATE,"element-steel-plate-view");
		}
		// Book Shelf
		{
			addPool(ElementType.BOOKSHELF,"element-bookshelf-view");
		}		
		// Book
		{
			addPool(ElementType.BOOK,"element-book-view");
		}	
		// Safe Box
		{
			addPool(ElementType.SAFEBOX,"element-safebox-view");
		}
		// Safe Box Ring
		{
			addPool(ElementType.SAFEBOX_RING,"element-safebox-ring-view");
		}
	}

	/// <summary>
	/// Builds a queue-backed pool whose provider loads the named prefab once and instantiates
	/// copies under the given parent; INCREMENT inflation grows the pool one instance at a time
	/// when it runs dry.
	/// </summary>
	public static IPool<GameObject> CreatePool(string resourceName, Transform parent = null)
	{
		var pool = new QueuePool<GameObject>();
		var resourceInstanceProvider = new ResourceInstanceProvider(resourceName);
		resourceInstanceProvider.init();
		resourceInstanceProvider.setParent(parent);
		pool.instanceProvider = resourceInstanceProvider;
		pool.inflationType = PoolInflationType.INCREMENT;
		return pool;
	}

	private void addPool(ElementType elementType, string resourceName)
	{
		IPool<GameObject> pool = ElementObjectPool.CreatePool(resourceName, null);
		// Dictionary.Add throws on a key already present, so calling Init twice without Clean in
		// between fails on the first type.
		elementPoolMap.Add(elementType, pool);
	}

	private IPool<GameObject> getPool(ElementType elementType)
	{
		IPool<GameObject> pool = null;
		elementPoolMap.TryGetValue(elementType, out pool);
		return pool;
	}

	public ElementViewAbstract getInstance(ElementType elementType, Transform parent)
	{
		ElementViewAbstract result = null;
		var pool = getPool(elementType);
		if (pool != null)
		{
			var resourceInstanceProvider = pool.instanceProvider as ResourceInstanceProvider;
			// Setting the provider's parent first makes a newly created instance appear under the
			// requested parent; an instance reused from the queue keeps its old parent, which the
			// reparenting below corrects.
			resourceInstanceProvider.setParent(parent);
			var gameObject = pool.GetInstance();
			if (gameObject != null)
			{
				result = gameObject.GetComponent<ElementViewAbstract>();
				if (result != null)
				{
					// returnInstance later uses this type tag to choose the pool, so a view must
					// come from here before it can be returned.
					result.SetElementType(elementType);
				}
				if (gameObject.transform != null && gameObject.transform.parent != parent)
				{
					gameObject.transform.SetParent(parent);
				}
			}		
		}
		return result;
	}

	/// <summary>
	/// Returns false when the view or its GameObject is missing or its type has no pool; otherwise
	/// the GameObject goes back into that type's queue.
	/// </summary>
	public bool returnInstance(ElementViewAbstract elementView)
	{
		var result = false;
		if (elementView != null && elementView.gameObject != null)
		{
			var pool = getPool(elementView.ElementType);
			if (pool != null)
			{
				pool.ReturnInstance(elementView.gameObject);
				result = true;
			}
		}
		return result;
	}

	public void Clean()
	{
		// Each pool is cleaned, then its provider drops its prefab, parent and name, and the pool
		// loses its provider.
		foreach(var keyPair in elementPoolMap)
		{
			var pool = keyPair.Value;
			pool.Clean();

			var resourceInstanceProvider = pool.instanceProvider as ResourceInstanceProvider;
			if (resourceInstanceProvider != null)
			{
				resourceInstanceProvider.Clean();
			}

			pool.instanceProvider = null;
		}

		elementPoolMap.Clear();
	}
}

/// <summary>
/// Supplies instances to the pools: it keeps one prefab loaded from prefab/&lt;name&gt; and a
/// parent transform that decides where new copies go.
/// </summary>
class ResourceInstanceProvider : IInstanceProvider
{
	private string resourceName;
	private GameObject prototype;
	private Transform parentTransform;
	public ResourceInstanceProvider(string name){
		resourceName = name;
		prototype = null;
		parentTransform = null;
	}

	public void init(){
		// The prefab is loaded only once; a missing resource leaves the prototype null.
		if(prototype == null){
			string resourcePath = Path.Combine("prefab", resourceName);
            prototype = Resources.Load<GameObject>(resourcePath);
		}
	}

	/// <summary>
	/// The requested type only matters for the cast; a null instance casts to null for reference
	/// types.
	/// </summary>
	public T GetInstance<T>()
	{
		return (T)GetInstance(typeof(T));
	}

	public void setParent(Transform transform){
		parentTransform = transform;
	}

	public object GetInstance(Type key)
	{
		GameObject go = null;
		// Without a loaded prototype nothing is instantiated and null is returned.
		if(prototype!=null){
			go = UnityEngine.Object.Instantiate(prototype, parentTransform);
		}
		
		return go;
	}

	public void Clean()
	{		
		parentTransform = null;
		resourceName = string.Empty;
		prototype = null;
	}
}

/*
 * Base UI for a level's objective panel; several such views can sit in a scene. InitCurrent
 * activates the one whose objective type and place type match the level config, builds its goal
 * widgets and exposes it as the static current. Goal widgets are instantiated into a list, ordered
 * as in the goal data and keyed by goal token for lookup. Each is initialized a frame later with
 * the injected sprite provider. Subclasses decide how goal result changes and elements thrown at
 * goals are handled.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class ObjectiveAbstractView : strange.extensions.mediation.impl.View
{
    /// <summary>
    /// Container that this view's own goal widgets, the ones tracked in goalViewMap, are created
    /// under.
    /// </summary>
    [UnityEngine.SerializeField] GoalListView goalList;

    /// <summary>
    /// Fixed per subclass through the constructor and compared with the level's objective type to
    /// decide activation.
    /// </summary>
    private readonly ObjectiveType ObjectiveType;
    /// <summary>
    /// Bound on first use: while it equals NONPLACE, Init adopts the requested place type, and
    /// later requests for another place type are refused.
    /// </summary>
    private ObjectivePlaceType objectivePlaceType = default(ObjectivePlaceType);

    public static ObjectiveAbstractView current;

    /// <summary>
    /// Keyed by goal token through TokenComparer with initial capacity 4. It holds only widgets
    /// built into goalList, not those built by the overload that takes a list.
    /// </summary>
    private Dictionary<Token, GoalAbstractView> goalViewMap = new Dictionary<Token, GoalAbstractView>(4, new TokenComparer());

    public ObjectiveAbstractView(ObjectiveType objectiveType)
    {
        ObjectiveType = objectiveType;
    }

    public static void InitCurrent(ObjectivePlaceType objPlaceType)
    {
        // Cleared first so a scene with no matching view leaves current null; if several views
        // match, the last one in the array wins.
        current = null;
        ObjectiveAbstractView[] objectiveViewArray = ObjectiveAbstractView.FindObjectsOfType<ObjectiveAbstractView>();

        if(objectiveViewArray != null)
        {
            foreach(ObjectiveAbstractView objectiveView in objectiveViewArray)
            {
                // Every found view is initialized, so views of the same place type but another
                // objective type are hidden as a side effect.
                if(objectiveView.Init(HDGlobal.LevelConfig.Objective.ToLevelObjectiveData(), objPlaceType))
                    current = objectiveView;
            }
        }
    }

    public GoalAbstractView GetGoalView(GoalData goalData)
    {
        return GetGoalView(goalData.token);
    }

    public GoalAbstractView GetGoalView(Token goalToken)
    {
        GoalAbstractView goalView = null;
        // An unknown token yields null rather than throwing.
        goalViewMap.TryGetValue(goalToken, out goalView);

        return goalView;
    }

    private bool Init(LevelObjectiveData data, ObjectivePlaceType objPlaceType)
    {
        if(objectivePlaceType == ObjectivePlaceType.NONPLACE)
            objectivePlaceType = objPlaceType;

        // A view bound to another place type reports false without changing its active state or its
        // goals.
        if(objectivePlaceType != objPlaceType)
            return false;

        bool isActive = ObjectiveType == data.objectiveType;

        if(gameObject != null)
        {
            // Matching views are shown and have their goals rebuilt, and the others are hidden.
            gameObject.SetActive(isActive);

            if(isActive)
                BuildGoalsList(data.goals);
        }

        return isActive;
    }

    public void BuildGoalsList(GoalListView list, GoalData[] data)
    {
        // Builds into any given list, such as a popup's, without touching goalViewMap or sibling
        // order.
        if(data == null || !data.Any() || list == null)
            return;

        foreach(GoalData d in data)
            createGoalView(d, list);
    }

    protected void BuildGoalsList(GoalData[] goalsData)
    {
        // Cleared even when no goals follow, so repeated Init calls never keep stale lookups.
        goalViewMap.Clear();

        if(goalList != null && goalsData != null && goalsData.Any())
        {
            int goalIndex = 0; //порядок которым надо будет установить UI объекты в иерархии

            foreach(GoalData goalData in goalsData)
            {
                GoalView goalView = createGoalView(goalData, goalList);

                if(goalView != null)
                {
                    // The index only advances for widgets actually created, so a failed
                    // instantiation leaves no gap in the order.
                    goalView.transform.SetSiblingIndex(goalIndex++);
                    goalViewMap[goalData.token] = goalView;
                }
            }
        }
    }

    protected virtual GoalView createGoalView(GoalData goalData, GoalListView goalsListView)
    {
        GoalView grp = null;

        var prefab = goalsListView.GetSignPrefab();
        prefab = goalsListView.GetBasketPrefab();

        if(prefab != null)
        {
            var go = Instantiate(prefab, goalsListView.transform);

            if(go != null)
            {
                grp = go.GetComponent<GoalView>();

                if(grp != null)
                    StartCoroutine(initGoalView(grp, goalData));
            }
        }

        // Returned before its init coroutine runs, so the caller gets a widget whose goal data is
        // applied a frame later.
        return grp;
    }

    protected IEnumerator initGoalView(GoalAbstractView goalView, GoalData goalData)
    {
        yield return new WaitForEndOfFrame();

        // The check skips widgets destroyed during the wait, since destroyed Unity objects compare
        // equal to null.
        if(goalView != null)
        {
            goalView.SetGoalSpriteProvider(goalSpriteProvider); //бустанули после инджекта
            goalView.init(goalData, this);
        }
    }

    //маркер для strange о том что эта помечанная [Inject] зависимость должна быть проинджекчена
    [Inject] public GoalSpriteProvider goalSpriteProvider { get; set; }

    public abstract void OnGoalResultChanged(GoalData goalData);
    public abstract bool ThrowElementIntoGoal(ElementViewAbstract elementView, GoalData goalData);
}

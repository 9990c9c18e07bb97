/*
 * Contracts for grid elements and their optional capabilities (color, matching, caging, charge,
 * boosting), along with level objectives, spawning mechanics, pooling, popups and player assets.
 * Cells and elements follow a visitor scheme. A subject and observer pair forms an observer scheme
 * in which Update receives the changed subject.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A visitor over grid cells, paired with ElementVisitorInterface for the same double-dispatch
/// pattern on elements.
/// </summary>
public interface CellVisitorInterface {
  void VisitCell(Grid.Cell cell);
}

public interface ElementVisitorInterface {
  void VisitElement(IElement element);
}

/// <summary>
/// Both activate parameters are optional, so activate() with no arguments compiles; rc is a
/// nullable CellRC, so passing no position is valid.
/// </summary>
public interface IBoostable {
  BoosterType BoosterType { get; }
  void activate(object activator = null, CellRC? rc = null);
}

public interface IElement {
  TutorialType tutorialType { get; set; }
  Token Token { get; }
  Grid grid { get; set; }
  ElementType Type { get; }
  ElementSize Size { get; }
  CellRC RC { get; }
  ElementLayer Layer { get; }
  ElementLayer LayerDefault { get; }
  CellHolder Holder { get; }
  CellHolder LastHolder { get; }
  DateTime Inactivated { get; }
  ElementData toElementData();
  GoalDescriptor GoalDescriptor { get; }
  bool IsShuffling { get; }
  bool SetCellHolder(CellHolder cellHolder);
  void hit(object sender);
  void clear(bool visible = true);
  void OnRemoveComplete();
  void onInstantiated();
  /// <summary>
  /// In the visitor pattern this hands the element to elementVisitor, so new operations can live in
  /// visitors rather than in element classes.
  /// </summary>
  void Accept(ElementVisitorInterface elementVisitor);
  void SetActivity(bool value);
  bool HasActivity();
  void SetElementActive();
  bool IsActive();
  bool IsPassive();
  void SetActionComplete();
  bool InState(EState? anyState = null);
  void CompleteChange();
  IElement GetContainer();
  void SetContainer(IElement element);
  void SetBean(bool value = true);
  bool GetBean();
  void SetFlyerTarget(bool value = true);
  bool IsFlyerTarget();
}

public interface IElementCageable {
  IElement getProtegee();
  void setProtegee(IElement protegee);
}

public interface IElementColorable {
  ElementColor Color { get; set; }
}

public interface IElementMatchable {
  IElement Matches(IElement pattern);
}

/// <summary>
/// Charge is read through GetCharge and set through initCharge; MaxCharge is read-only.
/// </summary>
public interface IElementResistible {
  int MaxCharge { get; }
  int GetCharge();
  void initCharge(int charge);
}

public interface IHandBooster {
  BoosterType BoosterType { get; }
}

public interface ILevelConfigService {
  Grid grid { get; }
  void request();
  void onComplete(Action onCompleteAction);
}

public interface IPlayerAsset {
  int Amount { get; }
  void increase(int amount);
  void decrease(int amount);
}

public interface IPooledObject {
  void OnObjectSpawn();
}

public interface IPopup {
  PopupType Type { get; }
}

public interface LevelObjectiveInterface {
  ObjectiveType ObjectiveType { get; }
  bool checkOnCleared();
  void clear();
  void ResetGoalProgress();
  void setGoal(GoalDescriptor descriptor, int amount);
  int getGoalRest(GoalDescriptor descriptor);
  LevelGoal FindGoal(GoalDescriptor descriptor);
  ICollection<LevelGoal> GetFlyerGoals();
  /// <summary>
  /// Returns a nullable GoalData, so callers must handle the no-value case; invalidate is true when
  /// omitted.
  /// </summary>
  GoalData? MeasureGoal(GoalDescriptor descriptor, bool invalidate = true);
  LevelObjectiveData ToLevelObjectiveData();
}

public interface MechanicInterface {
  bool Retain { get; }
  void retain();
  void release();
  void reset();
}

public interface MechanicSpawnableInterface {
  ElementType ElementType { get; }
  void setConcurrentLimit(int value);
  int getConcurrentLimit();
  void setProbability(float value);
  float getProbability();
  /// <summary>
  /// spawnable defaults to true, so a call with only a column passes true.
  /// </summary>
  void setColumnSpawnable(int column, bool spawnable = true);
  bool CanSpawn(SpawningBorder border);
  IElement Spawn(CellRC rc, float chance);
  IElement Spawn();
  void clear();
}

public interface ObservationSubjectInterface {
  void Attach(ObserverInterface observer);
  void Detach(ObserverInterface observer);
}

public interface ObserverInterface {
  void Update(ObservationSubjectInterface theChangedSubject);
}

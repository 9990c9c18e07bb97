/*
 * Runs the start of a level as a coroutine on the shared match root. It logs the level start,
 * resets the per-level counters, and pushes moves, hand boosters and grid data to the view. After
 * a short pause it applies any pre-level boosters: extra moves first, then stripe and colour
 * boosters on randomly chosen replaceable cells. It waits until every chosen booster type has been
 * removed from the player's set before continuing. Only then does it queue the level's one-time
 * tutorial steps and run the grid-complete command.
 */
#pragma warning disable CS0618
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using strange.extensions.command.impl;

public sealed class LevelSetupCommand : MatchGameCommand
{
	/// <summary>
	/// Shared hint position for the plain follow-up dialogues that several tutorial branches build
	/// with createSimpleTutorialDialogue.
	/// </summary>
	private Vector3 tutorialGeneralDialougPos = new Vector3(0.0f, 60.0f, 0.0f);

	[Inject] public ElementCreator elementCreator { get; set; }
	[Inject] public GridCompleteCommand gridCompleteCommand { get; set; }
	[Inject] public HandBoosterAssets handBoosterAssets { get; set; }
	[Inject] public StatsManager statsManager { get; set; }
	[Inject] public DatabaseManager databaseManager { get; set; }
	[Inject] public ElementReplaceCommand elementReplaceCommand { get; set; }

	/// <summary>
	/// Returns at once, because the setup continues over several frames on the root's coroutine, so
	/// the board is not ready when Execute returns.
	/// </summary>
	public override void Execute()
    {
		StartCoroutine( routine() );
    }

	IEnumerator routine()
    {
		// The start is logged before any view or player state is touched, so it is recorded even
		// if a later step throws.
		statsManager.logLevelStart( player.LevelNumber );
		
		ObjectiveAbstractView.InitCurrent( ObjectivePlaceType.MATCHSCENEPLACE );

		// Both counters are reset on every level start so values from a previous level do not
		// carry over.
		player.turnAttemptCount = 0;
		player.extraMovesCount = 0;

		// The starting move count is pushed with false, whereas each move added by the extra-moves
		// booster below passes true.
		viewInterface.onPlayerMovesChanged( player.Moves, false );

		// One view call per hand booster asset, passing its stored amount.
		foreach( HandBoosterAsset handBoosterAsset in handBoosterAssets.Values )
        {
			viewInterface.handBoosterCreated( handBoosterAsset.HandBoosterType, handBoosterAsset.Amount );
		}
		
		viewInterface.onGridInitialized( grid.toGridData() );

		// The loading screen is hidden only after the view has received the grid data, so the
		// player never sees an empty board.
		LoadingView.SetVisible( false );

		// Give a fraction of a second for things to animate before allowing the player to enter the flow of the game.
		yield return new UnityEngine.WaitForSeconds( 0.2f );
		
		// Holds the booster types the player selected before the level; an empty set skips the
		// whole booster phase and its extra pause.
		HashSet<BoosterType> preLevelBoosters = player.GetPreLevelBoosterList();
		if( preLevelBoosters.Count > 0 )
        {
			// Yielding on the nested coroutine makes this routine wait until every booster routine
			// has finished.
			yield return StartCoroutine( applyPrelevelBoosters( preLevelBoosters ) );

			// Waits until this very set is empty, since each apply routine and the
			// no-replaceable-cells branch remove their own type from the player's set.
			yield return new WaitWhile(() => preLevelBoosters.Count > 0);

			yield return new UnityEngine.WaitForSeconds( 0.2f );
		}

		// Tutorials and grid completion run only after the booster phase, so tutorial steps refer
		// to the board as the boosters left it.
		CheckTutorials( player.LevelNumber );
		gridCompleteCommand.Execute();
	}

	/// <summary>
	/// Adds five moves one at a time, 0.3 s apart: a player starting with 20 moves sees 21, 22 … 25
	/// over 1.5 s. Only then is the type removed from the set and one booster taken from the
	/// player's stock.
	/// </summary>
	IEnumerator applyPrelevelExtraMoves()
    {
		for( int i = 0; i < 5; i++ )
		{
			yield return new UnityEngine.WaitForSeconds( 0.3f );
			viewInterface.onPlayerMovesChanged( ++player.Moves, true );
		}
		player.RemoveFromPreLevelBoosterList( BoosterType.PRE_LEVEL_EXTRA_MOVES );
		player.DecreaseBoosterAsset( BoosterType.PRE_LEVEL_EXTRA_MOVES );
	}

	/// <summary>
	/// Tries three times to turn a random cell from the shared replaceable list into a random
	/// stripe booster.
	/// </summary>
	IEnumerator applyPrelevelStripeBoosters( ElementList elementGroup )
    {
		for( int i = 0; i < 3; i++ )
		{ 
			// Random.Range with ints excludes the upper bound. On an empty list it yields 0,
			// ElementAtOrDefault returns null, and that attempt is skipped. With two replaceable
			// cells, for example, only two stripes are placed.
			int rndIndex = Random.Range( 0, elementGroup.Count );
			IElement element = elementGroup.ElementAtOrDefault( rndIndex );
			if( element != null )
            {
				// The chosen cell leaves the shared list, so later attempts, and the super-colour
				// routine that follows, cannot pick it again.
				elementGroup.RemoveAt( rndIndex );
				IElement booster = elementCreator.createRandomStripeBooster();
				// If no booster is created, the cell stays removed from the list but is not
				// replaced, and no delay is spent.
				if( booster != null )
				{
					// The 0.3 s pause comes before each replacement, pacing them visibly.
					yield return new UnityEngine.WaitForSeconds(0.3f);
					elementReplaceCommand.setReplacement( element, booster );
					elementReplaceCommand.Execute();
				}
			}
		}
		// The stock is decreased once, however many of the three stripes were actually placed.
		player.RemoveFromPreLevelBoosterList( BoosterType.PRE_LEVEL_STRIPE_BOMBS );
		player.DecreaseBoosterAsset( BoosterType.PRE_LEVEL_STRIPE_BOMBS );
	}

	/// <summary>
	/// Works like the stripe routine but places up to two SUPER_COLOR boosters, drawing from
	/// whatever cells the stripes left in the shared list.
	/// </summary>
	IEnumerator applyPrelevelSuperColorBoosters( ElementList elementGroup )
    {
		for( int i = 0; i < 2; i++ )
        {
			int rndIndex = Random.Range( 0, elementGroup.Count );
			IElement element = elementGroup.ElementAtOrDefault( rndIndex );
			if( element != null )
            {
				elementGroup.RemoveAt( rndIndex );
				IElement booster = elementCreator.createBooster( BoosterType.SUPER_COLOR );
				if( booster != null )
                {
					yield return new UnityEngine.WaitForSeconds(0.3f);
					elementReplaceCommand.setReplacement( element, booster );
					elementReplaceCommand.Execute();
				}
			}
		}
		player.RemoveFromPreLevelBoosterList( BoosterType.PRE_LEVEL_SUPER_COLORS );
		player.DecreaseBoosterAsset( BoosterType.PRE_LEVEL_SUPER_COLORS );
	}

	/// <summary>
	/// Handles the booster types in a fixed order: extra moves, then stripes, then super colours.
	/// The grid is scanned once, so both element routines share one list.
	/// </summary>
	IEnumerator applyPrelevelBoosters( IEnumerable<BoosterType> preLevelBoosters )
    {
		if( preLevelBoosters.Contains( BoosterType.PRE_LEVEL_EXTRA_MOVES ) )
        {
			yield return StartCoroutine( applyPrelevelExtraMoves() );
		}

		bool prelevelStripes = preLevelBoosters.Contains( BoosterType.PRE_LEVEL_STRIPE_BOMBS );
		bool prelevelSupercolors = preLevelBoosters.Contains( BoosterType.PRE_LEVEL_SUPER_COLORS );
		if( prelevelStripes || prelevelSupercolors )
        {
			// A single scan feeds both routines, so stripes and super colours never land on the
			// same cell.
			ElementList elementGroup = grid.findReplaceableElements();
			// If no cells can be replaced, neither the stripe nor the colour-bomb coroutine runs,
			// so their types are taken out of the set here to let the wait in routine finish.
			if( elementGroup.Count > 0 )
			{
				if( prelevelStripes )
				{
					yield return StartCoroutine( applyPrelevelStripeBoosters( elementGroup ) );
				}

				if( prelevelSupercolors )
				{
					yield return StartCoroutine( applyPrelevelSuperColorBoosters( elementGroup ) );
				}
			}
			else
			{
				player.RemoveFromPreLevelBoosterList( BoosterType.PRE_LEVEL_STRIPE_BOMBS );
				player.RemoveFromPreLevelBoosterList( BoosterType.PRE_LEVEL_SUPER_COLORS );
			}
		}
	}

	/// <summary>
	/// Builds a text-only tutorial step with an OK button at the given position.
	/// </summary>
	public TutorialData createSimpleTutorialDialogue(string strText, Vector3 pos)
    {
		TutorialData tutorialData2 = new TutorialData();
		tutorialData2.SetHintPos( pos );
		tutorialData2.SetHintText( strText );
		tutorialData2.SetButtonText( "OK" );
		return tutorialData2;
	}

    /// <summary>
    /// Builds a swap step that highlights the given cells, points an arrow at arrowPos, and expects
    /// the player to swap the two given cells.
    /// </summary>
    public TutorialData createTutorialSwapElements(List<Vector3> tutorialCells, string strText, Vector3 hintPos, Vector3 arrowPos, CellRC cellOnePos, CellRC cellTwoPos)
    {
		TutorialData tmpTutorialData2 = new TutorialData();
		tmpTutorialData2.SetCenterRects( tutorialCells );
		tmpTutorialData2.SetHintPos( hintPos );
		tmpTutorialData2.SetArrowPos( arrowPos );
		tmpTutorialData2.SetHintText( strText );
		tmpTutorialData2.SetTutorialActionType( TutorialActionType.SWAP_ELEMENT );
		tmpTutorialData2.SetTargetElementCellRC1( cellOnePos );
		tmpTutorialData2.SetTargetElementCellRC2( cellTwoPos );
		return tmpTutorialData2;
	}

	/// <summary>
	/// Maps a board row and column to a tutorial-overlay position via the view.
	/// </summary>
	private Vector3 ConvertToPosition(int row, int column)
    {
		return viewInterface.ConvertToTutorialPosition( row, column );
	}

	/// <summary>
	/// Runs at most once per level number, because the level is marked viewed after the steps are
	/// handed to the view.
	/// </summary>
	public void CheckTutorials(int levelNumber)
    {
		if( !player.IsTutorialViewed( levelNumber ) )
        {
			List<TutorialData> tutorials = new List<TutorialData>();
			// Each level branch appends its steps in order. A level with no branch still passes an
			// empty list to the view and is marked viewed.
			if( levelNumber == 1 )
            {
				// The highlighted cells include both swap targets, (4,3) and (3,3), plus the
				// neighbours that complete the match.
				List<Vector3> tutorialCells = new List<Vector3>
                {
					ConvertToPosition( 3, 3 ),
					ConvertToPosition( 4, 3 ),
					ConvertToPosition( 4, 2 ),
					ConvertToPosition( 4, 4 )
				};
				tutorials.Add
				(
					createTutorialSwapElements
                    ( 
						tutorialCells,
						"Match these yellow lamps together to collect them!",
						new Vector3( 420f, 100f, 0f ),
						ConvertToPosition( 4, 3 ),
						new CellRC( 4, 3 ),
						new CellRC( 3, 3 )
					)
				);
			}
			else if( levelNumber == 2 )
            {
				List<Vector3> tutorialCells2 = new List<Vector3>
                {
					ConvertToPosition( 4, 1 ),
					ConvertToPosition( 5, 0 ),
					ConvertToPosition( 5, 1 ),
					ConvertToPosition( 5, 2 ),
					ConvertToPosition( 5, 3 )
				};
				TutorialData tmpTutorialData1 = createTutorialSwapElements
                ( 
					tutorialCells2, 
					"Match 4 of a kind to make a rocket!", 
					new Vector3( 200f, 40f, 0f ),
					ConvertToPosition( 5, 1 ),
					new CellRC( 4, 1 ),
					new CellRC( 5, 1 )
				);
				tutorials.Add( tmpTutorialData1 );
				
				// The second step is a tap step on cell (5,1), the cell the first swap moves an
				// element into.
				TutorialData tmpTutorialData2 = new TutorialData();
				tmpTutorialData2.SetCenterRects( new List<Vector3>
                {
					ConvertToPosition( 5, 1 )
				} );
				tmpTutorialData2.SetHintPos( new Vector3( 160f, 40f, 0f ) );
				tmpTutorialData2.SetArrowPos( ConvertToPosition( 6, 1 ) );
				tmpTutorialData2.SetHintText( "To activate a rocket, try tapping on it!" );
				tmpTutorialData2.SetTutorialActionType( TutorialActionType.TAP_ELEMENT );
				// The first step's callback waits 0.2 s and then reads the top-layer element at
				// (5,1). The tap target is therefore whatever occupies that cell after the swap,
				// not the element there at setup.
				tmpTutorialData1.SetCallBack( delegate()
				{
					DOTween.Sequence().SetDelay( 0.2f ).AppendCallback( delegate ()
					{
						tmpTutorialData2.SetTargetableTokens( new List<Token>
                        {
							grid.getElement( 5, 1, ElementLayer.TOP ).Token
						} );
					} );
				} );
				tmpTutorialData2.SetTargetElementCellRC1( new CellRC( 5, 1 ) );
				tmpTutorialData2.SetTargetElementCellRC2( new CellRC( 4, 1 ) );
				tutorials.Add( tmpTutorialData2 );

				List<Vector3> tutorialCells4 = new List<Vector3>
				{
					ConvertToPosition( 5, 6 ),
					ConvertToPosition( 3, 7 ),
					ConvertToPosition( 4, 7 ),
					ConvertToPosition( 5, 7 ),
					ConvertToPosition( 6, 7 )
				};
				TutorialData tmpTutorialData3 = createTutorialSwapElements
				(
					tutorialCells4, 
					"Cool, let's make one more rocket!",
					new Vector3(-100f, 40f, 0f),
					ConvertToPosition( 6, 6 ),
					new CellRC( 5, 7 ),
					new CellRC( 5, 6 )
				);
				tutorials.Add( tmpTutorialData3 );
				// The fourth step is declared before the third step's callback because the
				// delegate captures it and fills in its target token later.
				TutorialData tmpTutorialData4 = new TutorialData();
				tmpTutorialData3.SetCallBack( delegate ()
				{
					DOTween.Sequence().SetDelay( 0.2f ).AppendCallback( delegate ()
					{
						// As in the first rocket pair, the token at (6,7) is read only after the
						// third step's callback and a 0.2 s delay.
						tmpTutorialData4.SetTargetableTokens( new List<Token>
                        {
							grid.getElement( 6, 7, ElementLayer.TOP ).Token
						});
					} );
				} );
				tmpTutorialData4.SetCenterRects( new List<Vector3>
				{
					ConvertToPosition( 6, 7 ),
					ConvertToPosition( 5, 7 )
				} );
				tmpTutorialData4.SetHintPos( new Vector3(-100f, 40f, 0f) );
				tmpTutorialData4.SetArrowPos( ConvertToPosition( 6, 7 ) );
				tmpTutorialData4.SetHintText( "You can also activate a rocket by swapping it with another element. Swap now!" );
				tmpTutorialData4.SetTutorialActionType( TutorialActionType.SWAP_ELEMENT );
				tmpTutorialData4.SetTargetElementCellRC1( new CellRC( 6, 7 ) );
				tmpTutorialData4.SetTargetElementCellRC2( new CellRC( 5, 7 ) );
				tutorials.Add( tmpTutorialData4 );

				tutorials.Add( createSimpleTutorialDialogue( "Good work! Continue collecting design elements to win!", tutorialGeneralDialougPos ) );
			}
			else if( levelNumber == 5 )
            {
				// The three hammers are granted once per player, and the string flag stops repeat
				// grants if the level's tutorial setup runs again.
				if( !player.IsBoostersAdded( "Hummer" ) )
				{
					player.IncreaseBoosterAsset( BoosterType.HUMMER, 3 );
					player.SetBoostersAdded( "Hummer" );
				}

				// Requires a HandBoosterAssetView in the scene. The first one found is used, and
				// its position is the sum of its local offset and its parent's local offset.
				HandBoosterAssetView handBoosterAssetView = Object.FindObjectOfType<HandBoosterAssetView>();
				Vector3 handBoosterPos = handBoosterAssetView.transform.localPosition + handBoosterAssetView.transform.parent.localPosition;
				List<Vector3> tutorialCells3 = new List<Vector3>
                {
					new Vector3(handBoosterPos.x, handBoosterPos.y, 0f)
				};
				TutorialData tmpTutorialData1 = createSimpleTutorialDialogue("Cool! Now you can use the Hammer Booster to knock out any difficult design elements!", tutorialGeneralDialougPos);
				tmpTutorialData1.SetCenterRects( tutorialCells3 );
				tmpTutorialData1.SetHoleSize( 170f );
				// The arrow sits 45 units below the highlighted hole, after the hole position has
				// already been copied into the list.
				handBoosterPos.y -= 45f;
				tmpTutorialData1.SetArrowPos( handBoosterPos );
				tutorials.Add( tmpTutorialData1 );
			}
			else if( levelNumber == 6 )
            {
				List<Vector3> tutorialCells5 = new List<Vector3>
				{
					ConvertToPosition( 1, 4 ),
					ConvertToPosition( 2, 4 ),
					ConvertToPosition( 2, 3 ),
					ConvertToPosition( 2, 5 ),
					ConvertToPosition( 3, 4 )
				};
				tutorials.Add
				(
					createTutorialSwapElements
                    (
						tutorialCells5,
						"Collect the Teddy Bear by matching elements next to it.",
						new Vector3( 420f, -140f, 0f ),
						new Vector3( 0f, 100f, 0f ),
						new CellRC( 1, 4 ),
						new CellRC( 2, 4 )
					)
				);
				tutorials.Add( createSimpleTutorialDialogue( "Terrific work! Let's finish collecting the Teddy Bears to win!", tutorialGeneralDialougPos ) );
			}
			else if( levelNumber == 7 )
            {
				if( !player.IsBoostersAdded( "Brush" ) )
				{
					player.IncreaseBoosterAsset( BoosterType.BRUSH, 3 );
					player.SetBoostersAdded( "Brush" );
				}

				HandBoosterAssetView handBoosterAssetView2 = Object.FindObjectOfType<HandBoosterAssetView>();
				Vector3 handBoosterAssetView2Pos = handBoosterAssetView2.transform.localPosition + handBoosterAssetView2.transform.parent.localPosition;
				// Here the hole and the arrow share the same position, raised by 10 units.
				handBoosterAssetView2Pos.y += 10f;
				List<Vector3> tutorialCells6 = new List<Vector3>
				{
					new Vector3( handBoosterAssetView2Pos.x, handBoosterAssetView2Pos.y, 0f )
				};
				TutorialData tmpTutorialData1 = createSimpleTutorialDialogue("Fantastic! You can now use the Brush Booster to make a clean sweep!", tutorialGeneralDialougPos);
				tmpTutorialData1.SetCenterRects( tutorialCells6 );
				tmpTutorialData1.SetHoleSize( 170f );
				tmpTutorialData1.SetArrowPos( handBoosterAssetView2Pos );
				tutorials.Add( tmpTutorialData1 );
			}
			else if( levelNumber == 8 )
            {
				List<Vector3> tutorialCells5 = new List<Vector3>
				{
					ConvertToPosition( 4, 2 ),
					ConvertToPosition( 4, 3 ),
					ConvertToPosition( 4, 4 ),
					ConvertToPosition( 4, 5 )
				};
				tutorials.Add
				(
					createTutorialSwapElements
                    (
						tutorialCells5,
						"Oh no, some elements are stuck in chains. Let's make a match to free them.",
						new Vector3( 260f, -240f, 0f ),
						ConvertToPosition( 5, 3 ),
						new CellRC( 4, 2 ),
						new CellRC( 4, 3 )
					)
				);
				tutorials.Add( createSimpleTutorialDialogue( "Nice! Not even chains can hold you back from finishing this space!", tutorialGeneralDialougPos ) );
			}
			else if( ( levelNumber == 12 && !player.isPlayerLevelTester() ) || ( levelNumber == 52 && player.isPlayerLevelTester() ) )
            {
				List<Vector3> tutorialCells5 = new List<Vector3>
				{
					ConvertToPosition( 5, 2 ),
					ConvertToPosition( 5, 3 ),
					ConvertToPosition( 5, 4 ),
					ConvertToPosition( 3, 3 )
				};

				// Unlike the swap steps, this step only shows a highlight and an OK button.
				TutorialData tutorialData2 = new TutorialData();
				tutorialData2.SetCenterRects( tutorialCells5 );
				tutorialData2.SetHintPos( new Vector3( 460f, -40f, 0f ) );
				tutorialData2.SetButtonText( "OK" );
				tutorialData2.SetHintText( "These lights will brigthen up the space! Make two consecutive matches next to them!" );
				tutorials.Add( tutorialData2 );
			}
			else if( levelNumber == 14 )
            {
				List<Vector3> tutorialCells5 = new List<Vector3>
				{
					ConvertToPosition( 5, 2 ),
					ConvertToPosition( 5, 4 ),
					ConvertToPosition( 5, 6 )
				};

				TutorialData tutorialData2 = new TutorialData();
				tutorialData2.SetCenterRects( tutorialCells5 );
				tutorialData2.SetHintPos( new Vector3( 260f, 160f, 0f ) );
				tutorialData2.SetButtonText( "OK" );
				tutorialData2.SetHintText( "Jackpot! Let's open these boxes and see what design elements we can find! Just make a match next to them." );
				tutorials.Add( tutorialData2 );
			}
			else if( levelNumber == 30 )
            {
				List<Vector3> tutorialCells5 = new List<Vector3>
				{
					ConvertToPosition( 2, 3 ),
					ConvertToPosition( 3, 2 ),
					ConvertToPosition( 3, 1 ),
					ConvertToPosition( 3, 3 ),
					ConvertToPosition( 3, 4 )
				};
				tutorials.Add
				(
					createTutorialSwapElements
                    (
						tutorialCells5,
						"Make a match with at least one element on top of the carpet to lay it out.Try it now!",
						new Vector3( 420f, 100f, 0f ),
						ConvertToPosition( 3, 3 ),
						new CellRC( 3, 3 ),
						new CellRC( 2, 3 )
					)
				);
				tutorials.Add( createSimpleTutorialDialogue( "Smooth move! Continue matching on top of carpet pieces to cover the rest of the field!", tutorialGeneralDialougPos ) );
			}
			else if( (levelNumber == 52 && !player.isPlayerLevelTester()) || (levelNumber == 12 && player.isPlayerLevelTester()) )
            {
				List<Vector3> tutorialCells5 = new List<Vector3>
				{
					ConvertToPosition( 5, 4 ),
					ConvertToPosition( 5, 5 ),
					ConvertToPosition( 6, 4 ),
					ConvertToPosition( 6, 5 )
				};

				TutorialData tutorialData2 = new TutorialData();
				tutorialData2.SetCenterRects( tutorialCells5 );
				tutorialData2.SetHintPos( new Vector3( 260f, 160f, 0f ) );
				tutorialData2.SetButtonText( "OK" );
				tutorialData2.SetHintText( "Make a match next to the flower tray to collect a flower pot. Give it a try now!" );
				tutorials.Add( tutorialData2 );
			}
			else if( levelNumber == 104 )
            {
				List<Vector3> tutorialCells5 = new List<Vector3>
				{
					ConvertToPosition( 6, 1 ),
					ConvertToPosition( 6, 3 ),
					ConvertToPosition( 6, 5 ),
					ConvertToPosition( 6, 7 ),
					ConvertToPosition( 6, 9 )
				};

				TutorialData tutorialData2 = new TutorialData();
				tutorialData2.SetCenterRects( tutorialCells5 );
				tutorialData2.SetHintPos( new Vector3( 260f, 160f, 0f ) );
				tutorialData2.SetButtonText( "OK" );
				tutorialData2.SetHintText( "Free the key from the ice by making a match next to it. Give it a try now!" );
				tutorials.Add( tutorialData2 );
			}
			else if( levelNumber == 120 )
            {
				List<Vector3> tutorialCells5 = new List<Vector3>
				{
					ConvertToPosition( 7, 2 ),
					ConvertToPosition( 7, 4 ),
					ConvertToPosition( 7, 6 )
				};

				TutorialData tutorialData2 = new TutorialData();
				tutorialData2.SetCenterRects( tutorialCells5 );
				tutorialData2.SetHintPos( new Vector3( 260f, 160f, 0f ) );
				tutorialData2.SetButtonText( "OK" );
				tutorialData2.SetHintText( "Make a match next to the waffle maker to collect a waffle. Let's give it a try now!" );
				tutorials.Add( tutorialData2 );
			}
			else if( levelNumber == 282 )
            {
				List<Vector3> tutorialCells5 = new List<Vector3>
				{
					ConvertToPosition( 6, 1 ),
					ConvertToPosition( 6, 2 ),
					ConvertToPosition( 6, 3 ),
					ConvertToPosition( 6, 4 ),
					ConvertToPosition( 6, 5 ),
					ConvertToPosition( 6, 6 ),
					ConvertToPosition( 6, 7 ),
					ConvertToPosition( 6, 8 ),
					ConvertToPosition( 6, 9 )
				};

				TutorialData tutorialData2 = new TutorialData();
				tutorialData2.SetCenterRects( tutorialCells5 );
				tutorialData2.SetHintPos( new Vector3( 0f, 260f, 0f ) );
				tutorialData2.SetButtonText( "OK" );
				tutorialData2.SetHintText( "Make a match with the bubbles to collect them!" );
				tutorials.Add( tutorialData2 );
			}
			else if( levelNumber == 286 )
            {
				List<Vector3> tutorialCells5 = new List<Vector3>
				{
					ConvertToPosition( 6, 2 ),
					ConvertToPosition( 6, 3 ),
					ConvertToPosition( 6, 4 ),
					ConvertToPosition( 6, 5 ),
					ConvertToPosition( 7, 4 ),
					ConvertToPosition( 7, 5 ),
					ConvertToPosition( 8, 4 ),
					ConvertToPosition( 8, 5 )
				};
				TutorialData tmpTutorialData1 = createTutorialSwapElements
                ( 
					tutorialCells5,
					"The sponge will spread bubbles after you hit it three times. Make a match next to it to hit it now!",
					new Vector3( 200f, 200f, 0f ),
					ConvertToPosition( 7, 3 ),
					new CellRC( 6, 2 ),
					new CellRC( 6, 3 ) 
				);
				tutorials.Add( tmpTutorialData1 );
				tutorials.Add( createSimpleTutorialDialogue( "Nice! Hit it two more times and the bubbles will spread.", tutorialGeneralDialougPos ) );
			}

			// The collected steps are handed to the view in list order.
			viewInterface.addTutorial( tutorials );
			// The level is marked viewed even when the list is empty.
			player.SetTutorialViewed( levelNumber );
		}
	}
}

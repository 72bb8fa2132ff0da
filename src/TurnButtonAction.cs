/*
 * A sprite that becomes visible on the MouseEnter message, hides on MouseExit, and passes
 * MouseClick button codes to GameMasterController.CommandTurn under the id given in SetUp.
 */
using UnityEngine;

public class TurnButtonAction : MonoBehaviour
{
	private SpriteRenderer	itsRenderer;

	private GameMasterController	itsMasterController;
	private int		itsButtonId;

//-------

	void Awake()
	{
		itsRenderer = GetComponent<SpriteRenderer>();
	}

//-------

	void MouseEnter()
	{
		itsRenderer.enabled = true;
	}

	void MouseExit()
	{
		itsRenderer.enabled = false;
	}

	public void	MouseClick( int theButton )
	{
		itsMasterController.CommandTurn( itsButtonId, theButton );
	}

//-------

	public void SetUp( GameMasterController theController, int theId, Sprite theSprite )
	{
		itsMasterController = theController;
		itsButtonId = theId;
		itsRenderer.sprite = theSprite;

		// Ids are laid out in a grid two wide: 0 at (−0.5, 0.5), 1 at (0.5, 0.5), 2 at (−0.5,
		// −0.5) and 3 at (0.5, −0.5).
		transform.position = new Vector3( itsButtonId%2 - 0.5f, 0.5f - itsButtonId/2, -1 );
	}

	public void SetReverse( bool theValue )
	{
		itsRenderer.flipX = theValue;
	}
}

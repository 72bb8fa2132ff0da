/*
 * Each frame while active, raycasts the mouse position into 2D physics and routes hover, click,
 * double-click and hold events to the MouseClickReceiver on the hit collider. It tracks the
 * receiver under the cursor so that enter and exit are sent in pairs. It also remembers the button
 * last pressed, so hold events keep going to the pressed receiver even after the cursor leaves it.
 * Whenever the hovered target type changes, it updates the MouseCursorManager cursor and calls the
 * delegate given to SetTypeChangeDelegate. Nothing is dispatched until SetActive(true) is called.
 */
using System;
using UnityEngine;

public class MouseClickDispatcher : MonoBehaviour
{
	public bool			isStayMessageEnable;
	public bool			isHoldMessageEnable;
	public MouseCursorManager	itsMouseCursorManager;

	private Camera				itsCamera;

	private MouseClickReceiver		itsCurrentReceiver;
	/// <summary>
	/// -1 means no type has been reported yet, so the first real type, even 0, counts as a change
	/// in SetTargetType.
	/// </summary>
	private int			itsTargetType = -1;
	/// <summary>
	/// Position and time of the previous press, used to recognise a second press as a double-click.
	/// </summary>
	private Vector3		itsMousePosition = new Vector3( -1, -1, 0 );
	private float		itsMouseTime;
	private MouseClickReceiver		itsHoldReceiver;
	/// <summary>
	/// Button of the press being held, with 10 added for a double-click, or -1 when there is none.
	/// itsHoldReceiver is the receiver that took that press.
	/// </summary>
	private int			itsHoldButton = -1;
	/// <summary>
	/// Set by a press and cleared whenever a new receiver is entered, so both presses of a
	/// double-click must land on the same receiver.
	/// </summary>
	private bool		itsStayFlag;

	private readonly Rect		itsUnitRect = new Rect( 0, 0, 1, 1 );
	private readonly Vector2	itsZeroVector = Vector2.zero;

	private bool		isActive;
	private Action<int>	itsTypeChangeSignal;

//-------

	void Awake()
	{
		// A no-op default lets SetTargetType call the signal without checking for null.
		itsTypeChangeSignal = DummyDelegate;
	}

	void Start()
	{
		itsCamera = Camera.main;
	}

	void Update()
	{
		if ( isActive )
		{
			Vector3	theMousePosition = Input.mousePosition;
			MouseClickReceiver	theReceiver;

			// Only points inside the camera viewport (0 to 1 on both axes) are raycast. Outside
			// it, the cursor counts as over nothing.
			if ( itsUnitRect.Contains( itsCamera.ScreenToViewportPoint( theMousePosition ) ) )
			{
				// A ray with zero direction only hits colliders at the cursor point itself.
				RaycastHit2D	theHit = Physics2D.Raycast( itsCamera.ScreenToWorldPoint( Input.mousePosition), itsZeroVector );
				if ( theHit.collider )
				{
					theReceiver = theHit.collider.GetComponent<MouseClickReceiver>();
				}
				else
				{
					theReceiver = null;
				}
			}
			else
			{
				theReceiver = null;
			}

			if ( theReceiver )
			{
				if ( itsCurrentReceiver )
				{
					if ( theReceiver != itsCurrentReceiver )
					{
						itsCurrentReceiver.MouseOut();
						itsCurrentReceiver = theReceiver;
						SetTargetType( itsCurrentReceiver.MouseIn() );
						itsStayFlag = false;
					}
					else if ( isStayMessageEnable )
					{
						itsCurrentReceiver.MouseOver();
					}
				}
				else
				{
					itsCurrentReceiver = theReceiver;
					SetTargetType( itsCurrentReceiver.MouseIn() );
					itsStayFlag = false;
				}

				int	theButton;
				if ( Input.GetMouseButtonDown( 0 ) )
				{
					theButton = 0;
				}
				else if ( Input.GetMouseButtonDown( 1 ) )
				{
					theButton = 1;
				}
				else
				{
					theButton = -1;
				}

				if ( 0 <= theButton )
				{
					float	theTime = Time.time;

					// A press within 0.5 s of the previous one and less than 3 pixels away becomes
					// button + 10. A left double-click therefore reaches the receiver as 10 and a
					// right one as 11.
					if ( theTime < itsMouseTime + 0.5f && itsStayFlag )
					{
						if ( ( theMousePosition - itsMousePosition ).magnitude < 3 )
						{
							theButton += 10;
						}
					}

					theReceiver.MouseButton( theButton );

					itsMousePosition = theMousePosition;
					itsMouseTime = theTime;
					itsStayFlag = true;
					itsHoldButton = theButton;
					itsHoldReceiver = theReceiver;
				}
				else if ( 0 <= itsHoldButton )
				{
					// Modulo 10 turns a double-click code back into the physical button to poll.
					if( Input.GetMouseButton( itsHoldButton % 10 ) )
					{
						if ( isHoldMessageEnable )
						{
							itsHoldReceiver.MouseHold( itsHoldButton );
						}
					}
					else
					{
						itsHoldButton = -1;
						itsHoldReceiver = null;
					}
				}

				// The type is re-read every frame, so a receiver whose target type changes while
				// hovered still updates the cursor.
				SetTargetType( itsCurrentReceiver.RefTargetType() );
			}
			else
			{
				if( itsCurrentReceiver )
				{
					itsCurrentReceiver.MouseOut();

					SetTargetType( 0 );
					itsCurrentReceiver = null;
					itsStayFlag = false;
				}

				// Hold tracking continues off any receiver and keeps going to the receiver that
				// took the press, until the button is released.
				if( 0 <= itsHoldButton )
				{
					if( Input.GetMouseButton( itsHoldButton % 10 ) )
					{
						if ( isHoldMessageEnable )
						{
							itsHoldReceiver.MouseHold( itsHoldButton );
						}
					}
					else
					{
						itsHoldButton = -1;
						itsHoldReceiver = null;
					}
				}
			}
		}
		else if( itsCurrentReceiver )
		{
			itsCurrentReceiver.MouseOut();

			SetTargetType( 0 );
			itsCurrentReceiver = null;
		}
	}

//-------

	private void SetTargetType( int theType )
	{
		if ( theType != itsTargetType )
		{
			itsTargetType = theType;

			itsMouseCursorManager?.SetCursor( itsTargetType );

			// The signal fires only on a change, so the cursor and listeners see each transition
			// once.
			itsTypeChangeSignal( itsTargetType );
		}
	}

	private void DummyDelegate( int theType )
	{
	}

	public void SetTypeChangeDelegate( Action<int> theDelegate )
	{
		itsTypeChangeSignal = theDelegate;
	}

	public void SetActive( bool theValue )
	{
		isActive = theValue;
	}
}

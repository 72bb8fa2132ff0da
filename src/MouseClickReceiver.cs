/*
 * Turns events from MouseClickDispatcher into delegate calls, once SetDelegate has been called, or
 * otherwise into SendMessage calls named MouseClick, MouseStay, MouseEnter, MouseExit and
 * MouseHold. Each kind of event is gated by its own enable flag. MouseIn and MouseOver return the
 * target type, which the dispatcher uses to choose the cursor.
 */
using System;
using UnityEngine;

public class MouseClickReceiver : MonoBehaviour
{
	public bool	isEnterMessageEnable;
	public bool	isStayMessageEnable;
	public bool	isRightClickEnable;
	public bool	isHoldMessageEnable;
	public int	itsTargetType;

	private Action<int>	itsMouseClickSignal;
	private Action		itsMouseStaySignal;
	private Action<bool>	itsMouseEnterSignal;
	private Action<int>	itsMouseHoldSignal;

	private bool		isUseDelegate;

//-------

	public void SetDelegate( Action<int> theMouseClickSignal, Action theMouseStaySignal, Action<bool> theMouseEnterSignal, Action<int> theMouseHoldSignal )
	{
		// A null click handler is replaced with a no-op because MouseButton calls it unguarded.
		// Null stay, enter and hold handlers instead switch their flags off, so they are never
		// called.
		if ( theMouseClickSignal == null )
		{
			itsMouseClickSignal = DummyAction;
		}
		else
		{
			itsMouseClickSignal = theMouseClickSignal;
		}

		if ( theMouseStaySignal == null )
		{
			isStayMessageEnable = false;
		}
		else
		{
			itsMouseStaySignal = theMouseStaySignal;
		}

		if ( theMouseEnterSignal == null )
		{
			isEnterMessageEnable = false;
		}
		else
		{
			itsMouseEnterSignal = theMouseEnterSignal;
		}

		if ( theMouseHoldSignal == null )
		{
			isHoldMessageEnable = false;
		}
		else
		{
			itsMouseHoldSignal = theMouseHoldSignal;
		}

		// From here on, every event goes to the delegates and none through SendMessage.
		isUseDelegate = true;
	}

	public void	MouseButton( int theButton )
	{
		// 0 and 10 are the left single and double clicks and always pass. Any other code, such as
		// 1 or 11 for right clicks, also needs isRightClickEnable.
		switch ( theButton )
		{
			case 0:
			case 10:
				if ( isUseDelegate )
				{
					itsMouseClickSignal( theButton );
				}
				else
				{
					SendMessage( "MouseClick", theButton, SendMessageOptions.DontRequireReceiver );
				}
				break;

			default:
				if ( isRightClickEnable )
				{
					if ( isUseDelegate )
					{
						itsMouseClickSignal( theButton );
					}
					else
					{
						SendMessage( "MouseClick", theButton, SendMessageOptions.DontRequireReceiver );
					}
				}
				break;
		}
	}

	public int MouseOver()
	{
		if ( isStayMessageEnable )
		{
			if ( isUseDelegate )
			{
				itsMouseStaySignal();
			}
			else
			{
				SendMessage( "MouseStay", SendMessageOptions.DontRequireReceiver );
			}
		}

		// The target type is returned whether or not a stay message was sent.
		return itsTargetType;
	}

	public int	MouseIn()
	{
		if ( isEnterMessageEnable )
		{
			if ( isUseDelegate )
			{
				itsMouseEnterSignal( true );
			}
			else
			{
				SendMessage( "MouseEnter", SendMessageOptions.DontRequireReceiver );
			}
		}

		return itsTargetType;
	}

	public void MouseOut()
	{
		if ( isEnterMessageEnable )
		{
			if ( isUseDelegate )
			{
				// In delegate mode, enter and exit share one handler and are told apart by true
				// and false.
				itsMouseEnterSignal( false );
			}
			else
			{
				SendMessage( "MouseExit", SendMessageOptions.DontRequireReceiver );
			}
		}
	}

	public void	MouseHold( int theButton )
	{
		if ( isHoldMessageEnable )
		{
			if ( isUseDelegate )
			{
				itsMouseHoldSignal( theButton );
			}
			else
			{
				SendMessage( "MouseHold", theButton, SendMessageOptions.DontRequireReceiver );
			}
		}
	}

	public int RefTargetType()
	{
		return itsTargetType;
	}

	private void DummyAction( int theValue )
	{
	}
}

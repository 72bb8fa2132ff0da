/*
 * Keeps a window-size dropdown and a fit button in step with the actual window. Awake parses every
 * option except the last as a width and height, and treats the last option as fullscreen. A Start
 * coroutine reselects the matching entry each time ScreenManager's check count rises, adding a
 * starred entry for any size not in the list. Choosing an entry asks ScreenManager to resize the
 * window; in the editor it only prints.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class ScreenSizeSelectorDd : MonoBehaviour
{
	public Dropdown		itsWindowSizeDropdown;
	public Button		itsFitWindowButton;

	public int			itsFitScale = 1;

	public bool			isSelfAvail;

	private	UiButtonSwitcher	itsFitWindowButtonSwitch;

	private int						itsDropdownSize;
	private Vector2Int[]			itsWindowSizeTable;
	private List< string >			itsWindowSizeText;

	private	int						itsDropdownValue = -1;
	private bool					isUnknownSize;

	private bool					isOperationAvail;

//-------

	private	void Awake()
	{
		// Options are written like 1280×720, with either the multiplication sign or a letter x
		// between the two numbers.
		var theSeparators = new char[] { '×', 'x' };

		itsFitWindowButtonSwitch = itsFitWindowButton?.GetComponent<UiButtonSwitcher>();

		List< Dropdown.OptionData >	theOptions = itsWindowSizeDropdown.options;
		itsDropdownSize = theOptions.Count;
		// The last option is the fullscreen entry and has no size of its own.
		itsWindowSizeTable = new Vector2Int[itsDropdownSize - 1];
		itsWindowSizeText = new List< string >( itsDropdownSize );
		{
			string	theText;
			int	theWidth;
			int	theHeight;
			for ( int i = 0; i < itsDropdownSize - 1; i++ )
			{
				theText = theOptions[i].text;
				string[] theParts = theText.Split( theSeparators );
				theWidth = Int32.Parse( theParts[0] );
				theHeight = Int32.Parse( theParts[1] );
				
				itsWindowSizeTable[i] = new Vector2Int( theWidth, theHeight );

				itsWindowSizeText.Add( theText );
			}
		}
		itsWindowSizeText.Add( theOptions[itsDropdownSize - 1].text );

		SetOperationAvail( isSelfAvail );
	}

	IEnumerator Start()
	{
		// Starts below any count, so the dropdown is filled on the first frame.
		int	theCheckCount = -1;

		while ( true )
		{
			int	theCurrentCount = ScreenManager.RefCheckCount();
			if ( theCheckCount < theCurrentCount )
			{
				SetDropdown();
				theCheckCount = theCurrentCount;
			}

			yield return null;
		}
	}

	public void SetOperationAvail( bool theValue )
	{
		isOperationAvail = theValue;

		itsWindowSizeDropdown.interactable = theValue;

		if( itsFitWindowButtonSwitch )
		{
			itsFitWindowButtonSwitch.SetInteractable( theValue );
		}
		else if ( itsFitWindowButton )
		{
			itsFitWindowButton.interactable = theValue;
		}
	}

	private void SetDropdown()
	{
		Vector2Int	theCurrentSize = ScreenManager.GetCurrentSize();
		int			theCurrentPosition;

		if ( ScreenManager.RefFullScreen() )
		{
			// Fullscreen selects the last entry, whatever the window size is.
			theCurrentPosition = itsDropdownSize - 1;
		}
		else
		{
			// itsDropdownSize is one past the last option and marks a size that is not in the
			// table.
			theCurrentPosition = itsDropdownSize;
			for ( int i = 0; i < itsDropdownSize - 1; i++ )
			{
				if ( itsWindowSizeTable[i] == theCurrentSize )
				{
					theCurrentPosition = i;
					break;
				}
			}
		}

		if ( theCurrentPosition < itsDropdownSize )
		{
			// Removes the starred entry left over from an earlier unknown size.
			if ( isUnknownSize )
			{
				itsWindowSizeDropdown.ClearOptions();
				itsWindowSizeDropdown.AddOptions( itsWindowSizeText );
				isUnknownSize = false;
			}

			if ( itsFitWindowButtonSwitch )
			{
				itsFitWindowButtonSwitch.SetInteractable( false );
			}
			else if ( itsFitWindowButton )
			{
				itsFitWindowButton.interactable = false;
			}
		}
		else
		{
			itsWindowSizeDropdown.ClearOptions();
			itsWindowSizeDropdown.AddOptions( itsWindowSizeText );
			// For 1000×700 the added entry reads 1000×700*. It sits at index itsDropdownSize,
			// which is the index selected below.
			itsWindowSizeDropdown.AddOptions( new List< string >() { theCurrentSize[0] + "×" + theCurrentSize[1] + "*" } );
			isUnknownSize = true;

			if ( itsFitWindowButtonSwitch )
			{
				// The fit button is usable only while the size is unlisted and not already fitted.
				itsFitWindowButtonSwitch.SetInteractable( !ScreenManager.GetFitState( itsFitScale ) );
			}
			else if ( itsFitWindowButton )
			{
				itsFitWindowButton.interactable = !ScreenManager.GetFitState( itsFitScale );
			}
		}

		itsWindowSizeDropdown.SetValueWithoutNotify( theCurrentPosition );

		itsDropdownValue = theCurrentPosition;
	}

	public void ResizeWindow( int theIndex )
	{
		if ( isOperationAvail )
		{
			if ( theIndex != itsDropdownValue )
			{
				// The dropdown reverts to the current size right away. SetDropdown selects the new
				// entry once ScreenManager sees the resize settle.
				itsWindowSizeDropdown.SetValueWithoutNotify( itsDropdownValue );

				if ( Application.isEditor )
				{
					print( "Resize Window " + theIndex );
				}
				else
				{
					// Indexes past the fullscreen entry, such as the starred one, do nothing.
					if ( theIndex < itsDropdownSize - 1 )
					{
						ScreenManager.ResizeWindow( itsWindowSizeTable[theIndex] );
					}
					else if ( theIndex == itsDropdownSize - 1 )
					{
						ScreenManager.FullScreenWindow( itsFitScale );
					}
				}
			}
		}
	}

	public void FitWindow()
	{
		if ( isOperationAvail )
		{
			if ( Application.isEditor )
			{
				print( "FitWindow" );
			}
			else
			{
				ScreenManager.FitWindow( itsFitScale );
			}
		}
	}

	public void ResetWindow()
	{
		if ( isOperationAvail )
		{
			if ( Application.isEditor )
			{
				print( "ResetWindow" );
			}
			else
			{
				ScreenManager.ResetWindow();
			}
		}
	}
}

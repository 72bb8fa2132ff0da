/*
 * Keeps a Button's interactable state and the target type of a MouseClickReceiver on the same
 * object in step. Awake or the first SetInteractable call caches both components, and each change
 * then writes itsOnCursor or itsOffCursor.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiButtonSwitcher : MonoBehaviour{

	public int itsOnCursor;
	public int itsOffCursor;

	Button itsButton;

	MouseClickReceiver itsMouseClickReceiver;

	//===============================================
	void Awake(){

		// Skipped when SetInteractable already ran Setup before Awake.
		if(!itsButton){

			Setup();

			if(itsMouseClickReceiver){

				itsMouseClickReceiver.itsTargetType = itsButton.interactable ? itsOnCursor : itsOffCursor;
			}
		}
	}

	public void SetInteractable(bool theValue){

		if(!itsButton){ Setup(); }
		itsButton.interactable = theValue;
		if(itsMouseClickReceiver){

			itsMouseClickReceiver.itsTargetType = theValue ? itsOnCursor : itsOffCursor;
		}
	}

	//==========
	public void Setup(){

		itsButton = GetComponent<Button>();
		itsMouseClickReceiver = GetComponent<MouseClickReceiver>();
	}
}

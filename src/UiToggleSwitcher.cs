/*
 * Like the button switcher, but for a Toggle: interactability picks itsOnCursor or itsOffCursor
 * for the MouseClickReceiver. SetIsOn changes the checked state without notifying listeners. Any
 * setter or Awake must run before RefIsOn.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiToggleSwitcher : MonoBehaviour{

	public int itsOnCursor;
	public int itsOffCursor;

	Toggle itsToggle;

	MouseClickReceiver itsMouseClickReceiver;

	//===============================================
	void Awake(){

		if(!itsToggle){

			Setup();

			if(itsMouseClickReceiver){

				itsMouseClickReceiver.itsTargetType = itsToggle.interactable ? itsOnCursor : itsOffCursor;
			}
		}
	}

	public void SetInteractable(bool theValue){

		if(!itsToggle){ Setup(); }
		itsToggle.interactable = theValue;
		if(itsMouseClickReceiver){

			itsMouseClickReceiver.itsTargetType = theValue ? itsOnCursor : itsOffCursor;
		}
	}

	public void SetIsOn(bool theValue){

		if(!itsToggle){ Setup(); }
		// Updates isOn without invoking onValueChanged listeners.
		itsToggle.SetIsOnWithoutNotify(theValue);
	}

	//==========
	public bool RefIsOn(){ return itsToggle.isOn; }

	//==========
	public void Setup(){

		itsToggle = GetComponent<Toggle>();

		itsMouseClickReceiver = transform.GetComponent<MouseClickReceiver>();
		// Falls back to the receiver on the child named Background.
		if(!itsMouseClickReceiver){ itsMouseClickReceiver = transform.Find("Background").GetComponent<MouseClickReceiver>(); }
	}
}

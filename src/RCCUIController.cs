/*
 * On-screen button that turns a press into a 0 to 1 axis: input rises while held and falls when
 * released at sensitivity per second, so with 3 it saturates in about a third of a second.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RCCUIController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	
	public float input;
	private bool pressing;
	public float sensitivity=3f;
	
	public void OnPointerDown (PointerEventData eventData) {
		pressing=true;
	}
	
	public void OnPointerUp (PointerEventData eventData) {
		pressing=false;
	}
	
	void Update () {
		
		if(pressing)
			input+=Time.deltaTime*sensitivity;
		else
			input-=Time.deltaTime*sensitivity;
		
		if(input<0)
			input=0;
		if(input>1)
			input=1;
	}

}

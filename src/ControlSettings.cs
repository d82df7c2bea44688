/*
 * Keeps the player's control scheme in PlayerPrefs, loading it once on first read and caching it
 * in static fields.
 */
using UnityEngine;

public class ControlSettings {
	public enum ControlTypes {
		Acceleration,
		Buttons
	}
	
	static bool loaded;
	static ControlTypes controlType;
	
	public static ControlTypes ControlType {
		get {
			if (!loaded) {
				// With no stored value, the default 1 gives Buttons.
				controlType = (ControlTypes)PlayerPrefs.GetInt ("ControlTyte", 1);
				loaded = true;
			}
			return controlType;
		}
		set {
			controlType = value;
			PlayerPrefs.SetInt ("ControlTyte", (int)value);
			loaded = true;
		}
	}
	
}

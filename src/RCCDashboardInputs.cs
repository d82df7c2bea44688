/*
 * Plain holder of RPM, speed and gear values read by RCCUIDashboardDisplay.
 */
using UnityEngine;

public class RCCDashboardInputs:MonoBehaviour {

	public float RPM;
	public float KMH;
	public float Gear;
}

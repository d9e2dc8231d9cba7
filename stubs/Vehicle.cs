// Stand-in for the vehicle package's controller and its dashboard: only the fields that VehicleCamera
// reads, which the example sets in place of the car's physics.
using UnityEngine;

public class VehicleControl : MonoBehaviour {
	public float speed;
	public float curTorque;
	public CarSetting carSetting = new CarSetting();

	public class CarSetting {
		public float shiftPower;
	}
}

public class VehicleGUI : MonoBehaviour {
}

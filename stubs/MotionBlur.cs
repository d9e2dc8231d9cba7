// Stand-in for the image-effect package's motion blur: it only holds the amount that VehicleCamera sets.
using UnityEngine;

public class MotionBlur : MonoBehaviour {
	public float blurAmount;
}

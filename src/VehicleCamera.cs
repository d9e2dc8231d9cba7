/*
 * Runs the player camera for the car chosen by the saved "Car" index. Start activates that car,
 * makes it the target and copies its three preset camera transforms into cameraSwitchView. Each
 * Update rereads the saved settings and sets volume, field of view and motion blur from the car's
 * VehicleControl. It also shows the checkpoint object for the saved level and handles pause, flip
 * and view-switch input from keys or touch buttons. It then places the camera. OnGUI lays out and
 * draws the button rects that the touch handling in Update tests against.
 */
using UnityEngine;
 
public class VehicleCamera : MonoBehaviour {
    public Transform target;
    public float smooth = 0.3f;
    public float distance = 5.0f;
    public float height = 1.0f;
	public float Angle = 20.0f;
    public LayerMask lineOfSightMask = 0;
    public Transform[] cameraSwitchView;
    public Transform[] SkyLineCameras;
    public Transform[] DodgeCameras;
    public Transform[] MerzCameras;
    public Transform[] MCCameras;
	public Transform[] LamboCameras;
    public GUISkin GUISkin;
	public Texture2D cam;
	public Texture2D setBut,respBut;
    private float yVelocity = 0.0F;
    private float xVelocity = 0.0F;
    private int Switch = 0;
	public int CurrentCar;
	public GameObject[] CarArray;
	public GameObject chkp0,chkp1,chkp2,chkp3,chkp4;
	public int lvlCHKP;
	public GameObject pauseGUI,car;
	public int nitro;
	private Rect cam1,setB,respB;
	int sound = 1;
	
	void Awake(){
		Application.targetFrameRate = 60;
		
	}
	
	void Start () {
		// The saved index must have an entry in CarArray, and values 0 to 4 select one of the
		// camera sets below.
		CurrentCar = PlayerPrefs.GetInt("Car");
		
		CarArray[CurrentCar].gameObject.SetActive(true);
		target = CarArray[CurrentCar].transform;
			if(CurrentCar == 0){
					cameraSwitchView[0] = SkyLineCameras[0];
					cameraSwitchView[1] = SkyLineCameras[1];
					cameraSwitchView[2] = SkyLineCameras[2];
			}
			if(CurrentCar == 1){
					cameraSwitchView[0] = DodgeCameras[0];
					cameraSwitchView[1] = DodgeCameras[1];
					cameraSwitchView[2] = DodgeCameras[2];
			}
			if(CurrentCar == 2){
					cameraSwitchView[0] = MerzCameras[0];
					cameraSwitchView[1] = MerzCameras[1];
					cameraSwitchView[2] = MerzCameras[2];
			}
			if(CurrentCar == 3){
					cameraSwitchView[0] = MCCameras[0];
					cameraSwitchView[1] = MCCameras[1];
					cameraSwitchView[2] = MCCameras[2];
			}
			if(CurrentCar == 4){
					cameraSwitchView[0] = LamboCameras[0];
					cameraSwitchView[1] = LamboCameras[1];
					cameraSwitchView[2] = LamboCameras[2];
			}
			
			
			
	}
 
    void Update(){
		nitro = PlayerPrefs.GetInt("Nitro");
		// car is found by tag every frame and is the object whose controls the pause toggles
		// switch. target is the car fixed in Start.
		car = GameObject.FindGameObjectWithTag("car");
	
		this.sound = PlayerPrefs.GetInt("Sound",1);
	
		// Volume is forced to 0 while time is stopped or when the saved Sound setting is 0.
		// Because this runs every frame, it applies on top of the pause handlers.
		if(this.sound == 0 || Time.timeScale == 0){
			AudioListener.volume = 0;
		}else{
			AudioListener.volume = 1;
		}
		VehicleControl VehicleControl = target.GetComponent<VehicleControl>();
		// Field of view widens with speed: speed 150 gives 150/10+60 = 75, and any speed from 300
		// up is held at 90.
		camera.fieldOfView = Mathf.Clamp((VehicleControl.speed/10)+60, 60, 90);
		
		
		lvlCHKP = PlayerPrefs.GetInt("Level");
		
		// One of chkp0 to chkp3 is active when the saved level is 0 to 3. Any other level hides
		// all four.
		if(lvlCHKP == 0){
			chkp0.gameObject.SetActive(true);
		}
		else{
			chkp0.gameObject.SetActive(false);
		}
		if(lvlCHKP == 1){
			chkp1.gameObject.SetActive(true);
		}
		else{
			chkp1.gameObject.SetActive(false);
		}
		if(lvlCHKP == 2){
			chkp2.gameObject.SetActive(true);
		}
		else{
			chkp2.gameObject.SetActive(false);
		}
		
		if(lvlCHKP == 3){
			chkp3.gameObject.SetActive(true);
		}
		else{
			chkp3.gameObject.SetActive(false);
		}
		
		// Blur eases toward 1 at rate 5 while curTorque equals the car's shiftPower. Otherwise it
		// decays toward 0 five times slower.
		if(VehicleControl.curTorque == VehicleControl.carSetting.shiftPower){
			transform.GetComponent<MotionBlur>().blurAmount = Mathf.Lerp(transform.GetComponent<MotionBlur>().blurAmount, 1, Time.deltaTime * 5);
		}
		else{
			transform.GetComponent<MotionBlur>().blurAmount = Mathf.Lerp(transform.GetComponent<MotionBlur>().blurAmount, 0, Time.deltaTime);
		}
		
		
		
		
		
		if(Input.GetKeyDown(KeyCode.Escape)){
			// Pausing sets timeScale to 0, mutes the sound and disables car control and car GUI, while
			// the camera stays enabled to resume; resuming restores them and reapplies the saved sound
			// setting.
			if(Time.timeScale > 0){
				AudioListener.volume = 0;
				Time.timeScale = 0;
				pauseGUI.gameObject.SetActive(true);
				car.GetComponent<VehicleControl>().enabled = false;
				car.GetComponent<VehicleGUI>().enabled = false;
			}
			else{
				if(this.sound == 0){
					AudioListener.volume = 0;
				}else{
					AudioListener.volume = 1;
				}
				
				Time.timeScale = 1;
				gameObject.GetComponent<VehicleCamera>().enabled = true;
				pauseGUI.gameObject.SetActive(false);
				
				car.GetComponent<VehicleControl>().enabled = true;
				car.GetComponent<VehicleGUI>().enabled = true;
			}
		}
		if(Input.GetKeyDown(KeyCode.P)){
			// A roll between 170 and 210 degrees counts as upside down, and a 180-degree turn
			// about z rights the car. Other angles are left alone.
			if(target.localEulerAngles.z > 170 && target.localEulerAngles.z < 210){
				target.Rotate(0, 0 , 180);
			}
		}
		if(Input.GetKeyDown(KeyCode.C)){
			
			Switch ++;
			// Switch runs from 0 to cameraSwitchView.Length and then wraps. With three views it
			// goes 0, 1, 2, 3, 0, where 0 is the follow camera and k uses cameraSwitchView[k-1].
			if(Switch > cameraSwitchView.Length){
				Switch = 0;
			}	
		}
		
		for(int i = 0; i < Input.touchCount;i++ )
		{
		Vector2 touch = Input.GetTouch(i).position;
			// Touch y counts from the bottom while GUI rects count from the top, so y is flipped
			// before the Contains tests.
			touch.y = Screen.height - touch.y;
			
			if(setB.Contains(touch))
			{
				// Only the Began phase acts, so a held touch toggles pause once rather than every
				// frame.
				if( Input.GetTouch(i).phase == TouchPhase.Began )
				{
					if(Time.timeScale > 0){
						AudioListener.volume = 0;
						Time.timeScale = 0;
						pauseGUI.gameObject.SetActive(true);
						car.GetComponent<VehicleControl>().enabled = false;
						car.GetComponent<VehicleGUI>().enabled = false;
					}
					else{
						Time.timeScale = 1;
						if(this.sound == 0){
							AudioListener.volume = 0;
						}else{
							AudioListener.volume = 1;
						}
						pauseGUI.gameObject.SetActive(false);
						car.GetComponent<VehicleControl>().enabled = true;
						car.GetComponent<VehicleGUI>().enabled = true;
						gameObject.GetComponent<VehicleCamera>().enabled = true;
					}
				}
			}
			
			
			if(respB.Contains(touch))
			{
				if( Input.GetTouch(i).phase == TouchPhase.Began )
				{
					if(target.localEulerAngles.z > 170 && target.localEulerAngles.z < 210){
						target.Rotate(0, 0 , 180);
					}	
				}
			}
			
			if(cam1.Contains(touch))
			{
				if( Input.GetTouch(i).phase == TouchPhase.Began )
				{
					Switch ++;
					if(Switch > cameraSwitchView.Length){
						Switch = 0;
					}
				}
			}
		}
		
		
		if(Switch == 0){
			// Damped yaw toward the car's heading; pitch stays at Angle and xAngle is not used
			// below.
			float yAngle = Mathf.SmoothDampAngle(transform.eulerAngles.y, target.eulerAngles.y, ref yVelocity, smooth); 
			float xAngle = Mathf.SmoothDampAngle(transform.eulerAngles.x,target.eulerAngles.x + Angle, ref xVelocity, smooth);
        
	        Vector3 position = target.position;
	        position += Quaternion.Euler(Angle, yAngle, 0) * new Vector3(0, 0, -distance);
        
	        transform.eulerAngles = new Vector3(Angle, yAngle, 0);
        
	        //line of sight
	        Vector3 direction =   transform.rotation * -Vector3.forward;
	        // The ray starts height above the car and points back along the camera's rotation. A
	        // blocking collider pulls the camera in to the hit distance.
	        float targetDistance =  AdjustLineOfSight(target.position + new Vector3(0, height, 0), direction);  
	        
	        //calculate actual position
	        transform.position = target.position + new Vector3(0, height, 0) + direction * targetDistance;   
		}else{
			transform.position = cameraSwitchView[Switch-1].position;
			// Position snaps to the preset, while rotation eases toward it at rate 5.
			transform.rotation = Quaternion.Lerp(transform.rotation,cameraSwitchView[Switch-1].rotation, Time.deltaTime * 5f); 
			
		}
    }
 
    //line of sight
    float AdjustLineOfSight(Vector3 target, Vector3 direction) {
        RaycastHit hit;
         
        // Only colliders on layers in lineOfSightMask can shorten the distance. With no hit, the
        // full distance is kept.
        if (Physics.Raycast(target, direction, out hit, distance, lineOfSightMask.value)) {
            return hit.distance;
        }
        else {
            return distance;
        }
    }
	
	
	
	void OnGUI(){
		// Each button is a square of side Screen.height/8. At 1280x720 that is 90 pixels, with
		// setB at (25, 0), cam1 below it at (25, 90) and respB at (128, 0).
		cam1 = new Rect(Screen.width/51.2f, Screen.height/8, Screen.height/8, Screen.height/8);
		GUI.DrawTexture(cam1, cam);
		setB = new Rect(Screen.width/51.2f, 0, Screen.height/8, Screen.height/8);
		GUI.DrawTexture(setB, setBut);
		respB = new Rect(Screen.width/10, 0, Screen.height/8, Screen.height/8);
		GUI.DrawTexture(respB, respBut);
	}
	
}

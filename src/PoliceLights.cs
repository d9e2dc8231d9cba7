/*
 * Drives a flashing police-light pattern toggled by the H key. While active, Update steps a
 * 1-to-12 counter at a fixed rate, switches the red and blue light groups on or off for each step,
 * and keeps the attached audio enabled. While inactive, every light in both arrays is off and the
 * audio is disabled.
 */
using UnityEngine;
 
public class PoliceLights : MonoBehaviour {
    public Light[] RedLights;
    public Light[] BlueLights;
	public float time = 20f;
	private float timer = 0f;
	private int lightNum = 0;
	enum LightsMode { Active = 1, Inactive = 2 };
	LightsMode lightsMode = LightsMode.Inactive;
     
    void Update(){       
        if (Input.GetKeyDown(KeyCode.H) && lightsMode == LightsMode.Inactive){        
			lightsMode = LightsMode.Active;
		} 
		else if (Input.GetKeyDown(KeyCode.H) && lightsMode == LightsMode.Active){
			lightsMode = LightsMode.Inactive;
		}
 
        if (lightsMode == LightsMode.Active ){                 
            // MoveTowards lands exactly on 0, so the equality test below fires. With time 20 each
            // step lasts 1/20 s, so the 12-step cycle takes 0.6 s.
            timer = Mathf.MoveTowards(timer, 0, Time.deltaTime*time);  
            audio.enabled = true;
			if (timer == 0 )
			{                 	
				lightNum ++;
				// Steps 9 to 12 match no branch below, so the all-off state set at step 8 lasts
				// through them.
				if(lightNum > 12)
				{
					lightNum = 1;
				}

				timer = 1f;
			}
			if (lightNum == 1 || lightNum == 3)
			{
				foreach (Light lt in RedLights){
                	lt.enabled = true;
            	}
            	foreach (Light lt in BlueLights) {
                	lt.enabled = false;
				}
			}
			if (lightNum == 5 || lightNum == 7)
			{
				foreach (Light lt in BlueLights){
                	lt.enabled = true;
            	}
            	foreach (Light lt in RedLights) {
                	lt.enabled = false;
				}
			}
			if (lightNum == 2 || lightNum == 4 || lightNum == 6 || lightNum == 8)
			{
				foreach (Light lt in BlueLights) {
                	lt.enabled = false;
				}
				foreach (Light lt in RedLights) {
                	lt.enabled = false;
				}
			}
        }
        else{
			audio.enabled = false;
            foreach (Light lt in BlueLights) {
                lt.enabled = false;
            }
            foreach (Light lt in RedLights) {
                lt.enabled = false;
            }
        }
    }   
}

/*
 * Starts the checkpoint run for the saved level when this object's collider is clicked. Update
 * keeps lvlCHKP in step with the saved Level. OnMouseDown hides that level's start marker and
 * moves chkCont to the level's first checkpoint. It then shows chkCont and the arrow, hides the
 * mission prompt and plays a sound.
 */
using UnityEngine;

public class bStartMission : MonoBehaviour {

	public GameObject arrow3d;
	public GameObject chkStart,chkStart1,chkStart2,chkStart3,chkCont;
	public GameObject takeMissionGUI;
	public AudioSource chPos;
	public int lvlCHKP;

	void Start () {
	}
	
	
	void Update () {
		lvlCHKP = PlayerPrefs.GetInt("Level");
	}

	void OnMouseDown () {
		arrow3d.gameObject.SetActive(true);

		if(lvlCHKP == 0){
			chkStart.gameObject.SetActive(false);
			chkCont.gameObject.transform.localPosition = new Vector3(531f, -18.8f, 541f);
		}
		if(lvlCHKP == 1){
			chkStart1.gameObject.SetActive(false);
			chkCont.gameObject.transform.localPosition = new Vector3(1262f, -18.8f, -229f);
		}
		if(lvlCHKP == 2){
			chkStart2.gameObject.SetActive(false);
			chkCont.gameObject.transform.localPosition = new Vector3(657f, -18.8f);
		}
		if(lvlCHKP == 3){
			chkStart3.gameObject.SetActive(false);
			chkCont.gameObject.transform.localPosition = new Vector3 (1111f, -18.8f, 1f);
		}
		chkCont.gameObject.SetActive(true);
		takeMissionGUI.gameObject.SetActive(false);
		chPos.Play();
	}
}

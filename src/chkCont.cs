/*
 * Runs a timed checkpoint course whose route depends on the saved Level. The object moves along
 * one of four position arrays each time a "carColl" collider enters it, while Update counts
 * DefTime down and OnGUI draws it as minutes and seconds. When time runs out, MissionFail
 * deactivates the object, restores the saved limit and returns it to the level's start. Passing
 * the last checkpoint pays cash, saves the next level and limit, and deactivates the object.
 * Progress lives in the PlayerPrefs keys Cash, Level, TotalTime and 1stStart, and a holds the
 * current checkpoint index.
 */
using UnityEngine;

public class chkCont : MonoBehaviour {
	
	
	public int money = 1000;
	public int a;
	public AudioSource chPos;
	public int cash;
	public GameObject f40k,f80k,f120k,f200k,misFail;
	public GameObject arrow3d;
	private bool chkActive;
	public AudioSource pickCoin;
	public int lvlCHKP;
	public GameObject chkStart,chkStart1,chkStart2,chkStart3;
	public GUISkin TachometerSkin;
	public GUIText Timer;
	public Font carCrash;
	public float DefTime = 150;
	private float TotalTime;
	public int firstStart;
	private int min;
	private int sec;
	
	/// <summary>
	/// Element 0 of each array is where a run begins and where MissionFail returns the object. A
	/// run ends when a reaches the array's length.
	/// </summary>
	private Vector3[] chkpositions = new Vector3[11] {
		new Vector3(531f, -18.8f, 541f),
		new Vector3(-31f, -18.8f, 545f),
		new Vector3(-57f, -18.8f, 232f),
		new Vector3(-43f, -18.8f, 6f),
		new Vector3(335f, -18.8f, -1f),
		new Vector3(528f, -18.8f, 175f),
		new Vector3(661f, -18.8f, -4f),
		new Vector3(956f, -18.8f, -7f),
		new Vector3(1054f, -18.8f, 128f),
		new Vector3(1044f, -18.8f, 374f),
		new Vector3(1026f, -18.8f, 548f)
			};
	
	private Vector3[] chkpositions1 = new Vector3[10] {
		new Vector3(1262f, -18.8f, -229f),
		new Vector3(1262f, -18.8f, -429f),
		new Vector3(1262f, -18.8f, -567f),
		new Vector3(1045f, -18.8f, -572f),
		new Vector3(978f, -18.8f, -772f),
		new Vector3(732f, -18.8f, -768f),
		new Vector3(728f, -18.8f, -248f),
		new Vector3(1051f, -18.8f, -224f),
		new Vector3(1468f, -18.8f, -228f),
		new Vector3(1489f, -18.8f, -428f)
	};
	
	/// <summary>
	/// The two-argument constructor leaves z at 0 for this first entry, matching the start position
	/// bStartMission uses for level 2.
	/// </summary>
	private Vector3[] chkpositions2 = new Vector3[10] {
		new Vector3(657f, -18.8f),
		new Vector3(366f, -18.8f, -163f),
		new Vector3(364f, -18.8f, 167f),
		new Vector3(532f, -18.8f, 365f),
		new Vector3(619f, -18.8f, 546f),
		new Vector3(1040f, -18.8f, 546f),
		new Vector3(1052f, -18.8f, 115f),
		new Vector3(1245f, -18.8f, 195f),
		new Vector3(1245f, -18.8f, 547f),
		new Vector3(192f, -18.8f, 547f)
	};
	
	private Vector3[] chkpositions3 = new Vector3[11] {
		new Vector3(1111f, -18.8f, 1f),
		new Vector3(1245f, -18.8f, 143f),
		new Vector3(1237f, -18.8f, 541f),
		new Vector3(526f, -18.8f, 541f),
		new Vector3(-55f, -18.8f, 303f),
		new Vector3(47f, -18.8f, 3f),
		new Vector3(515f, -18.8f, -172f),
		new Vector3(740f, -18.8f, 3f),
		new Vector3(1047f, -18.8f, -28f),
		new Vector3(1263f, -18.8f, -428f),
		new Vector3(977f, -18.8f, -514f)
	};
	
	void Start () {
		
		chkActive = true;
		
		
		DefTime = PlayerPrefs.GetFloat("TotalTime");
		
		
	}
	
	void Update () {
		
		
		firstStart = PlayerPrefs.GetInt("1stStart");
		
		// On the very first run nothing is saved under TotalTime, so the limit is seeded to 150
		// seconds in both the field and PlayerPrefs.
		if ( firstStart == 0 )
		{
			
			firstStart = 1;
			
			DefTime = 150;
			
			PlayerPrefs.SetInt("1stStart",1);
			
			PlayerPrefs.SetFloat("TotalTime",150);
			
		}
		
		cash = PlayerPrefs.GetInt("Cash");
		lvlCHKP = PlayerPrefs.GetInt("Level");
		// Both values come from the truncated time: 125.7 seconds becomes 125, giving min 2 and
		// sec 5, shown as "02 : 05".
		sec = ((int)DefTime%60);
		min = ((int)DefTime/60);
		if(Input.GetKeyDown(KeyCode.I)){
			PlayerPrefs.SetInt("Level",3);
		}
		if(Input.GetKeyDown(KeyCode.O)){
			PlayerPrefs.SetInt("Level",2);
		}
		// Time stops counting at 0 or while chkActive is false. The same Update that takes it to 0
		// or below then calls MissionFail.
		if ( DefTime > 0 && chkActive == true )
		{
			DefTime -= Time.deltaTime;
		}
		
		
		if ( min < 10 )
		{
			Timer.text = "0" + min + " : " + sec;
			if ( sec < 10 )
			{
				Timer.text = "0" + min + " : 0" + sec;
			}
		}
		
		
		// x % 10 equals x only when x is under 10 in magnitude, so the timer turns red in the last
		// ten seconds.
		if ( DefTime % 10 == DefTime )
		{
			Timer.color = Color.red;
		}
		else
		{
			Timer.color = Color.cyan;
		}
		
		if ( DefTime <= 0  && chkActive == true)
		{
			MissionFail();
		}
		
		
	}
	
	void OnGUI()
	{
		GUI.skin = TachometerSkin;
		GUI.skin.label.fontSize = Screen.width/40;
		GUI.skin.font = carCrash;
		
		GUI.color = Color.cyan;
		// Minutes always get a leading zero. This holds because the limits set here stay under 10
		// minutes.
		if ( sec >= 10 )
		{
			GUI.Label(new Rect(Screen.width/2.2f,0,150,55),"0" + min+ " : " + sec);
		}
		else
		{
			GUI.Label(new Rect(Screen.width/2.2f,0,150,55),"0" + min+ " : 0" + sec);
		}
		
	}
	
	void MissionFail()
	{
		chkActive = true;
		
		misFail.gameObject.particleSystem.Emit(1);
		a = 0;
		// Deactivating the object stops Update, so the timer does not count again until the object
		// is reactivated.
		this.gameObject.SetActive(false);
		arrow3d.gameObject.SetActive(false);
		Timer.gameObject.SetActive(false);

		DefTime = PlayerPrefs.GetFloat("TotalTime");

		if(lvlCHKP == 0){
			chkStart.gameObject.SetActive(true);
			this.gameObject.transform.localPosition = chkpositions[0];
		}
		if(lvlCHKP == 1){
			chkStart1.gameObject.SetActive(true);
			this.gameObject.transform.localPosition = chkpositions1[0];
		}
		if(lvlCHKP == 2){
			chkStart2.gameObject.SetActive(true);
			this.gameObject.transform.localPosition = chkpositions2[0];
		}
		if(lvlCHKP == 3){
			chkStart3.gameObject.SetActive(true);
			this.gameObject.transform.localPosition = chkpositions3[0];
		}
	}
	
	
	void OnTriggerEnter(Collider other){
		if(other.gameObject.CompareTag("carColl")){
			if(lvlCHKP == 0){
				a++;
				// Level 0 has 11 checkpoints. Touches 1 to 10 move the object to entries 1 to 10,
				// and the 11th makes a equal the length and completes the run.
				if(a < chkpositions.Length){
					chPos.Play();
					this.gameObject.transform.localPosition = chkpositions[a];
				}
				else if(a == chkpositions.Length){
					a = 0;
					arrow3d.gameObject.SetActive(false);
					f40k.gameObject.particleSystem.Emit(1);
					// The object is parked at level 1's first checkpoint before it is hidden.
					this.gameObject.transform.localPosition = chkpositions1[0];
					this.gameObject.SetActive(false);
					Timer.gameObject.SetActive(false);
					DefTime = 120;
					pickCoin.Play();
					// cash holds the value read in the last Update, so the reward is added to the
					// saved total as of that frame.
					PlayerPrefs.SetInt("Cash",cash + 40000);
					PlayerPrefs.SetInt("Level",1);
					PlayerPrefs.SetFloat("TotalTime",120);
				}
			}
			// lvlCHKP is read in Update, so completing level 0 does not run this test in the same
			// call.
			if(lvlCHKP == 1){
				a++;
				if(a < chkpositions1.Length){
					chPos.Play();
					this.gameObject.transform.localPosition = chkpositions1[a];
				}
				if(a == chkpositions1.Length){
					arrow3d.gameObject.SetActive(false);
					f80k.gameObject.particleSystem.Emit(1);
					this.gameObject.SetActive(false);
					Timer.gameObject.SetActive(false);
					DefTime = 130;

					PlayerPrefs.SetFloat("TotalTime",130);
					pickCoin.Play();
					PlayerPrefs.SetInt("Cash",cash + 80000);
					PlayerPrefs.SetInt("Level",2);
					a = 0;
				}
			}


			if(lvlCHKP == 2){
				a++;
				if(a < chkpositions2.Length){
					chPos.Play();
					this.gameObject.transform.localPosition = chkpositions2[a];
				}
				if(a == chkpositions2.Length){
					arrow3d.gameObject.SetActive(false);
					f120k.gameObject.particleSystem.Emit(1);
					this.gameObject.SetActive(false);
					Timer.gameObject.SetActive(false);

					PlayerPrefs.SetFloat("TotalTime",150);
					pickCoin.Play();
					PlayerPrefs.SetInt("Cash",cash + 120000);
					PlayerPrefs.SetInt("Level",3);
					DefTime = 150;
					a = 0;
				}
			}
			if(lvlCHKP == 3){
				a++;
				if(a < chkpositions3.Length){
					chPos.Play();
					this.gameObject.transform.localPosition = chkpositions3[a];
				}
				if(a == chkpositions3.Length){
					arrow3d.gameObject.SetActive(false);
					f200k.gameObject.particleSystem.Emit(1);
					this.gameObject.SetActive(false);
					Timer.gameObject.SetActive(false);

					DefTime = 90;
					
					pickCoin.Play();
					PlayerPrefs.SetInt("Cash",cash + 200000);
					PlayerPrefs.SetInt("Level",4);
					a = 0;
				}
			}
		}
		
		
	}
	
			
}

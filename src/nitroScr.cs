/*
 * A one-time nitro pickup. When the car touches it, it emits a particle, saves Nitro as 1 and
 * destroys itself. Any pickup that starts after that removes itself.
 */
using UnityEngine;

public class nitroScr : MonoBehaviour {

	public GameObject nitro;
	public int nitros;
	
	void Start () {
		nitros = PlayerPrefs.GetInt("Nitro");
	}
	
	
	void Update () {
		
		if(nitros == 1){
			Destroy(this.gameObject);
		}
	}

	void OnTriggerEnter(Collider other){
		
		if(other.gameObject.CompareTag("carColl")){
			nitro.gameObject.particleSystem.Emit(1);
			PlayerPrefs.SetInt("Nitro",1);
			Destroy(this.gameObject);
		}
		
	}
}

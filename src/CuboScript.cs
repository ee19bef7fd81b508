using UnityEngine;

public class CuboScript : MonoBehaviour {
	public int estado=1; //1=juego 0=destruido
	public int tipo=0; //0=normal 1-3=bomba 4=freeze
	
	private JuegoScript juego;
	
	void Start () {
		juego = GameObject.Find("JuegoMain").GetComponent<JuegoScript>();
	}
	
	void cambioTipo(int t){
		tipo=t;
	}
}

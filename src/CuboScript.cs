using UnityEngine;

public class CuboScript : MonoBehaviour {
	public int estado=1; //1=juego 0=destruido
	public int tipo=0; //0=normal 1-3=bomba 4=freeze
	public int swGolpe=0;
	
	private JuegoScript juego;
	
	void Start () {
		juego = GameObject.Find("JuegoMain").GetComponent<JuegoScript>();
	}
	
	void cambioTipo(int t){
		tipo=t;
	}
	
	// Touching the ground ends the run; otherwise only the first landing counts.
	void OnCollisionEnter(Collision collision){
		if (collision.gameObject.name == "Suelo"){
			juego.finalizar();
		} else if (swGolpe==0){
			swGolpe=1;
			if (tipo==0){
				juego.golpe(0);
				juego.actualizarPuntaje();
			} else if (tipo==4){
				juego.estabilizar();
			} else {
				// A bomb destroys every block within 1.5 per tier of its centre, itself included.
				juego.golpe(1);
				foreach (Transform pieza in juego.listaPiezas){
					if (pieza != null && Vector3.Distance(pieza.position, transform.position) <= 1.5f*tipo){
						pieza.GetComponent<CuboScript>().estado=0;
					}
				}
				juego.limpiarPiezas();
			}
		}
	}
}

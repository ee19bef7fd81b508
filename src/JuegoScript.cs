/*
 * Runs a tower-stacking game: a piece swings side to side above the tower, a tap drops it under
 * physics, and the next piece spawns two seconds later from a queue of type codes built for each
 * level. listaPiezas holds every spawned piece with the swinging one last, and alturaActual tracks
 * the tower top that the spawn point and camera follow. estado gates almost everything: 1 playing,
 * 3 paused, 0 end-of-game menu, 2 restarting and waiting for the camera to return to zero before
 * spawning. Every score refresh also advances the bomb meter and writes progress to PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class JuegoScript : MonoBehaviour {
	public int nivelActual;
	/// <summary>
	/// Number of pieces in the current level, recomputed by cambioNivel as 3 + piezasNivel*level;
	/// as a float it is used as a loop bound, so 3.5 yields 4 queued pieces.
	/// </summary>
	public float piezasActual=4f;
	/// <summary>
	/// Half-width of the swing and distance moved per frame; both are recomputed in cambioNivel and
	/// grow with the level.
	/// </summary>
	public float aperturaActual;
	public float velocidadActual;
	
	public float piezasNivel=0.5f;
	public float aperturaNivel=0.05f;
	/// <summary>
	/// Added to the speed once per level; Update adds the speed once per frame without scaling by
	/// frame time.
	/// </summary>
	public float velocidadNivel=0.5f/200f;
	public float alturaSalida =7f;
	
	public float undTamX =1f;
	public float undTamY =1f;
	public float undTamZ =1f;
	
	/// <summary>
	/// Also 2 while a restart waits for the camera to reach height 0, and 3 while paused.
	/// </summary>
	public int estado=1; //1=juego 0=interfaz
	
	
	public Transform cuboPre;
	
	public Transform camara;
	
	public Transform barraLateral1;
	public Transform barraLateral2;
	
	public AudioSource aSource;
	public AudioSource aSource2; 
	
	public AudioClip sCaja;
	public AudioClip sFin;
	public AudioClip sBomb;
	public AudioClip sFreeze;
	public AudioClip sNivel;
	 
	public GameObject pNivel;
	public GameObject pBomba;
	
	/// <summary>
	/// movimiento is the swinging piece's x offset, held within ±aperturaActual; swMov is 1 only
	/// while the last piece is still swinging and undropped.
	/// </summary>
	public float movimiento=0;
	public int swMov=0;
	/// <summary>
	/// Queue of type codes 0–8 for the rest of the level; crearPieza consumes the front, and
	/// activarBomba pushes a special type onto the front.
	/// </summary>
	public List<int> piezas;
	public List<Transform> listaPiezas;
	/// <summary>
	/// Height of the tower top; the spawn height is alturaSalida above it, and the camera eases
	/// toward it.
	/// </summary>
	public float alturaActual=0;
	
	public Color colorCaja;
	public Color colorCajaEsp;
	/// <summary>
	/// swCajaEsp marks the current piece as special so Update blinks it between colorCajaEsp and
	/// colorCaja; each phase lasts trimColor+1 frames, counted down in cambioColorEsp.
	/// </summary>
	public int swCajaEsp=0;
	public int trimColor=20;
	public int swColor=1;
	public int cambioColorEsp=0;
	
	public List<Material> materiales;
	public List<Material> cielos;
	public List<Color> color1;
	public List<Color> color2;
	public int pielActual=0;
	public int cieloActual=0;
	
	public int puntos=0;
	public int maxPuntos=0;
	public int monedas=0;
	public int maxMonedas=0;
	public int maxNivel=0;
	public int usdBombas=0;
	public int usdFreeze=0;
	
	
	public int direccion=1;
	/// <summary>
	/// Cumulative thresholds out of 100 per type index, read by crearListado; only indices 4–8 are
	/// ever nonzero.
	/// </summary>
	public int[] prPieza = new int[9];
	
	public Text texPuntos;
	public Text texMaxPuntos;
	public Text texMonedas;
	public Text texNivel1;
	public Text texNivel2;
	public Slider SliNivel;
	public Button btnTap;
	public Button btnNoAds;
	public Button btnVol;
	public Button btnCart;
	public Button btnReturn;
	public Button btnContinue;
	public Button btnRestart;
	public Button btnPausa;
	public Sprite imgvol;
	public Sprite imgnovol;
	
	public Slider SliBomba;
	
	public Button btnBomba;
	public Sprite imgBomb0;
	public Sprite imgBomb1;
	public Sprite imgBomb2;
	public Sprite imgBomb3;
	public Sprite imgBombf;
	/// <summary>
	/// bombActual counts score refreshes since the last bomb; crossing cantB1, cantB2, cantB3 and
	/// cantBF sets bombSw to 1, 2, 3 and 4.
	/// </summary>
	public int bombActual=0;
	public int bombSw=0;
	public int cantB1=5;
	public int cantB2=8;
	public int cantB3=10;
	public int cantBF=15;
	
	public Publicidad pub;
	
	public int visibleMnu=1;
	public int actSonido=1;
	public int actAds=1;
	/// <summary>
	/// Continues left in the current run; Continuar spends one and Reiniciar restores 2.
	/// </summary>
	public int continua=2;
	
	// Use this for initialization
	void Start () {
		pNivel.SetActive (false);
		pBomba.SetActive (false);
		
		llenarColores();
		// Must run before cambioNivel: it loads the saved level minus one, which cambioNivel
		// increments back.
		inicializarValores ();
		cambioNivel (0);
		// crearPieza reads piezas[0], so the queue must already have been filled by
		// cambioNivel(0).
		crearPieza();
		
		btnRestart.gameObject.SetActive(false);
		btnContinue.gameObject.SetActive(false);
		
		// Ads are started only when the loaded setting has them on.
		pub = GameObject.Find("JuegoMain").GetComponent<Publicidad>();
		if (actAds==1){
			pub.iniciar();
		}
	}
	
	private Transform piezaActual;
	private Transform piezaAnterior;
	private Transform piezaBaja;
	
	// Update is called once per frame
	void Update () {
		// The current and previous pieces are re-read from the list tail each frame; when the list
		// is empty the old references are kept.
		if (listaPiezas.Count > 0) {
			piezaActual=listaPiezas[listaPiezas.Count-1];
		}
		if (listaPiezas.Count > 1) {
			piezaAnterior=listaPiezas[listaPiezas.Count-2];
		}
		
		if (piezaActual != null && swMov == 1 && estado==1){
			if (swCajaEsp==1){
				// Example with trimColor 20: after a flip the counter runs 20 down to 0, and the
				// next frame flips again, so the colour changes every 21 frames.
				if (cambioColorEsp > 0){
					cambioColorEsp--;
				} else {
					swColor = swColor*-1;
					cambioColorEsp = trimColor;
				}
				
				if (swColor==1){
					piezaActual.GetComponent<Renderer>().material.color=colorCajaEsp;
				} else {
					piezaActual.GetComponent<Renderer>().material.color =colorCaja;
				}
			}
			
			movimiento += velocidadActual*direccion;
			
			// Ping-pong: on reaching either edge the offset is clamped to it and the direction
			// reverses.
			if (movimiento >= aperturaActual){	
				direccion = direccion*-1;
				movimiento=aperturaActual;
			} else if (movimiento <= -aperturaActual){
				direccion = direccion*-1;
				movimiento=-aperturaActual;
			}
			
			piezaActual.position = new Vector3 (movimiento,alturaSalida+alturaActual,0);
			
			// Only the press frame counts, and a press over a UI element is ignored so buttons do
			// not also drop the piece.
			if (Input.GetMouseButtonDown (0) || (Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Began)) {
                if (!IsPointerOverUIObject())
                {
                    clickPieza();
                }
			}
		}
		// Runs in every state, which is how the camera descends after a restart and ends estado 2.
		moverCamara ();
	}

    private bool IsPointerOverUIObject()
    {
        // Raycasts all UI under the current mouse position; any hit counts.
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    void moverCamara(){
		// Within 0.01 the camera snaps onto the target. It climbs 0.01 per frame, but descends by
		// 2.5, 1.5, 0.5 or 0.05 per frame when more than 20, 10 or 2 units above the target, or
		// just above it.
		if (Mathf.Abs(camara.position.y-alturaActual) < 0.01f){
			camara.position = new Vector3 (0,alturaActual,-10);
			// End of a restart: the camera has reached the floor, so play resumes and the first
			// piece spawns.
			if (alturaActual==0 && estado==2){
				estado=1;
				crearPieza();
			}
		} else if (camara.position.y < alturaActual){
			camara.position = new Vector3 (0,camara.position.y+0.01f,-10);	
		} else if (camara.position.y > alturaActual+20){
			camara.position = new Vector3 (0,camara.position.y-2.5f,-10);
		} else if (camara.position.y > alturaActual+10){
			camara.position = new Vector3 (0,camara.position.y-1.5f,-10);
		} else if (camara.position.y > alturaActual+2){
			camara.position = new Vector3 (0,camara.position.y-0.5f,-10);
		} else if (camara.position.y > alturaActual){
			camara.position = new Vector3 (0,camara.position.y-0.05f,-10);
		}
		
		// Side bars and the bomb notice are pinned relative to the camera height.
		barraLateral1.position = new Vector3(7f, camara.position.y-10f,0);
		barraLateral2.position = new Vector3(-7f, camara.position.y-10f,0);
		pBomba.transform.position = new Vector3(3.78f, camara.position.y+5.65f,0);
	}
	
	void clickPieza(){	
		// A tap while paused resumes play and spawns a piece only if none is swinging, since
		// Pausar cancels the pending spawn.
		if (estado == 3){
			estado=1;
			pNivel.SetActive (false);
			visibleMnu=0;
			visualizarMenu ();
			if (swMov==0){
				crearPieza();
			}
		} else if (estado == 1){
			pNivel.SetActive (false);
			visibleMnu=0;
			visualizarMenu ();
			// Sets a fixed colour so a blinking special piece lands in the colour of its current
			// phase.
			if (swCajaEsp == 1){
				piezaActual.GetComponent<Renderer>().material.color =colorCajaEsp;
			}else{
				piezaActual.GetComponent<Renderer>().material.color =colorCaja;
			}
			piezaActual.GetComponent<Rigidbody>().isKinematic = false;
			piezaActual.GetComponent<Rigidbody>().useGravity = true;
			swMov = 0;
			// The tower top is raised to the previous piece, which has had time to land; the piece
			// just dropped is not counted yet.
			if (piezaAnterior != null){
				if (piezaAnterior.position.y >= alturaActual) {
				alturaActual = piezaAnterior.position.y;
				}
			}
			
			// The piece 15 places from the top is frozen so the lower tower stops simulating; with
			// 20 pieces that is index 5.
			if (listaPiezas.Count >= 15){
				piezaBaja=listaPiezas[listaPiezas.Count-15];
				if (piezaBaja != null) {
					piezaBaja.GetComponent<Rigidbody>().isKinematic = true;
					piezaBaja.GetComponent<Rigidbody>().useGravity = false;
				}
			}
			
			// An empty queue after this drop means the level is cleared.
			if (piezas.Count == 0){
				cambioNivel(1);
			}
			
			// Delayed spawn; finalizar and Pausar cancel it by name.
			Invoke("crearPieza", 2f);
		}
	}
	
	void cambioNivel(int tipo){
		// tipo 1 is a cleared level: sound plus banner at spawn height. Any other value starts
		// fresh, zeroing score and bomb counter and destroying the still-hanging piece.
		if (tipo == 1) {
			aSource2.volume = 0.5f;
			aSource2.PlayOneShot(sNivel);
			pNivel.SetActive (true);
			pNivel.transform.position = new Vector3(0 , alturaSalida+alturaActual-1f,0);
		} else { 
			puntos=0;
			bombActual = 0;
			
			if (piezaActual != null) {
				listaPiezas.Remove(piezaActual);
				Destroy (piezaActual.gameObject);
			}
		}
		
		nivelActual++;
		
		// Example at level 1: opening 0.5+0.05 = 0.55, speed 0.005+0.0025 = 0.0075 per frame,
		// pieces 3+0.5 = 3.5.
		aperturaActual = 0.5f+(aperturaNivel*nivelActual);
		velocidadActual = 5f/1000f+(velocidadNivel*nivelActual);
		piezasActual = 3f+(piezasNivel*nivelActual);
		
		// Higher levels widen the mix from large footprints toward small and tall pieces.
		switch (nivelActual){
			case 1:
			case 2:
				prPieza = new int[9] {0,0,0,0,100,0,0,0,0};
				break;
			case 3:
			case 4:
			case 5:
				prPieza = new int[9] {0,0,0,0,50,100,0,0,0};
				break;
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
				prPieza = new int[9] {0,0,0,0,25,75,100,0,0};
				break;
			case 11:
			case 12:
			case 13:
			case 14:
			case 15:
			case 16:
			case 17:
			case 18:
			case 19:
			case 20:
				prPieza = new int[9] {0,0,0,0,15,50,75,100,0};
				break;
			default:
				prPieza = new int[9] {0,0,0,0,10,25,50,75,100};
				break;
		}
		crearListado();	
		// guiPuntajes also increments bombActual, so a fresh start leaves the bomb counter at 1,
		// not 0.
		guiPuntajes();
	}
	
	void crearListado(){
		// Draws p in 0–99 and takes the first index whose threshold exceeds p. With {…,50,100,…}
		// and p = 73, index 4 (50) fails and index 5 (100) is chosen. Every table contains 100, so
		// the result stays within 4–8.
		System.Random random = new System.Random();
		piezas.Clear();
	
		for (int i=0; i<piezasActual; i++){
			int p = random.Next(0,100);
			int p2 = 0;
			for (p2=0; p2<9;p2++){
					if (p < prPieza[p2]){
						break;
					}
			}
			piezas.Add(p2); 
		}
	}	
	
	void crearPieza () {
		// Does nothing unless playing, which is how estado 2 and 3 block the delayed spawn.
		if (estado==1){
			swCajaEsp=0;
			// Types 0–3 come only from bombs; they blink red or blue and receive code 1–4 through
			// SendMessage. Types 4–8 are plain pieces with footprints 4, 3, 2 and 1 units; type 8
			// is 1 unit wide and double height.
			switch(piezas[0]){
			case 0:
				Transform cubo0;
				cubo0 = Instantiate(cuboPre, new Vector3(0,alturaSalida+alturaActual,0), Quaternion.identity);
				cubo0.transform.localScale = new Vector3(undTamX*0.75f, undTamY*0.75f, undTamZ*0.75f);
					
				colorCajaEsp=Color.red;
				swCajaEsp=1;
				cubo0.SendMessage("cambioTipo", 1);
						
				listaPiezas.Add(cubo0);
				break;
			case 1:
				Transform cubo1;
				cubo1 = Instantiate(cuboPre, new Vector3(0,alturaSalida+alturaActual,0), Quaternion.identity);
				cubo1.transform.localScale = new Vector3(undTamX*1, undTamY, undTamZ*1);
					
				colorCajaEsp=Color.red;
				swCajaEsp=1;
				cubo1.SendMessage("cambioTipo", 2);	
						
				listaPiezas.Add(cubo1);
				break;
			case 2:
				Transform cubo2;
				cubo2 = Instantiate(cuboPre, new Vector3(0,alturaSalida+alturaActual,0), Quaternion.identity);
				cubo2.transform.localScale = new Vector3(undTamX*1.5f, undTamY*1.5f, undTamZ*1.5f);
					
				colorCajaEsp=Color.red;
				swCajaEsp=1;
				cubo2.SendMessage("cambioTipo", 3);	
						
				listaPiezas.Add(cubo2);
				break;
			case 3:
				Transform cubo;
				cubo = Instantiate(cuboPre, new Vector3(0,alturaSalida+alturaActual,0), Quaternion.identity);
				cubo.transform.localScale = new Vector3(undTamX*1, undTamY, undTamZ*1);
				
				colorCajaEsp=Color.blue;
				swCajaEsp=1;
				cubo.SendMessage("cambioTipo", 4);
				
				listaPiezas.Add(cubo);
				break;
			case 4:
				Transform cubop;
				cubop = Instantiate(cuboPre, new Vector3(0,alturaSalida+alturaActual,0), Quaternion.identity);
				cubop.transform.localScale = new Vector3(undTamX*4, undTamY, undTamZ*4);
				listaPiezas.Add(cubop);
				break;
			case 5:
				Transform cubog;
				cubog = Instantiate(cuboPre, new Vector3(0,alturaSalida+alturaActual,0), Quaternion.identity);
				cubog.transform.localScale = new Vector3(undTamX*3, undTamY, undTamZ*3);
				listaPiezas.Add(cubog);
				break;
			case 6:
				Transform cuboy;
				cuboy = Instantiate(cuboPre, new Vector3(0,alturaSalida+alturaActual,0), Quaternion.identity);
				cuboy.transform.localScale = new Vector3(undTamX*2, undTamY, undTamZ*2);
				listaPiezas.Add(cuboy);
				break;
			case 7:
				Transform cuboz;
				cuboz = Instantiate(cuboPre, new Vector3(0,alturaSalida+alturaActual,0), Quaternion.identity);
				cuboz.transform.localScale = new Vector3(undTamX*1, undTamY, undTamZ*1);
				listaPiezas.Add(cuboz);
				break;
			case 8:
				Transform cuboa;
				cuboa = Instantiate(cuboPre, new Vector3(0,alturaSalida+alturaActual,0), Quaternion.identity);
				cuboa.transform.localScale = new Vector3(undTamX*1, undTamY*2, undTamZ*1);
				listaPiezas.Add(cuboa);
				break;
			}
			
			// Skins 10 and above use materiales[skin-10] with a white tint. Lower skins alternate
			// between color1 and color2 for each spawned piece.
			if (pielActual > 9){
				Material material = materiales[pielActual-10];
				listaPiezas[listaPiezas.Count-1].GetComponent<Renderer>().material=material;
				colorCaja = Color.white;
				listaPiezas[listaPiezas.Count-1].GetComponent<Renderer>().material.color=colorCaja;
			}else{
				if (swColor==1){
					colorCaja = color1[pielActual];
				}else{
					colorCaja = color2[pielActual];
				}
				listaPiezas[listaPiezas.Count-1].GetComponent<Renderer>().material.color=colorCaja;
				swColor=swColor*-1;
			}
			
			
			// Consumes the queue entry and starts the swing.
			piezas.RemoveAt(0);
			swMov=1;
		}
	}
	
	public void finalizar(){
		// The end sound plays only when leaving play or pause, so repeated calls stay silent.
		CancelInvoke("crearPieza");
		if (estado == 1 || estado == 3){
			aSource2.volume = 1f;
			aSource2.PlayOneShot(sFin);
		}
		estado = 0;
		visibleMnu = 1;
		
		visualizarMenu();
	}
	
	public void golpe(int tipo){
		// tipo 0 is a box impact, 1 a bomb, 2 a freeze; nothing plays on the menu or during a
		// restart.
		if (estado == 1 || estado == 3) {
			switch (tipo){
				case 0 :
					aSource.volume = 0.05f;
					aSource.PlayOneShot(sCaja);
					break;
				case 1 :
					aSource2.volume = 1f;
					aSource2.PlayOneShot(sBomb);
					break;
				case 2 :
					aSource2.volume = 1f;
					aSource2.PlayOneShot(sFreeze);
					break;
			}
		}
	}
	
	public void limpiarPiezas(){
		float alturaAux=0;
		// Drops null entries and pieces whose CuboScript estado is 0, stepping i back so the
		// shifted next entry is not skipped. The new tower top is the highest surviving piece
		// except the last one; an empty list gives 0.
		for (int i=0; i<listaPiezas.Count; i++){
			if (listaPiezas[i] != null){
				if (listaPiezas[i].gameObject.GetComponent<CuboScript>().estado == 0){
					Transform c =listaPiezas[i];
					listaPiezas.Remove(c);
					Destroy(c.gameObject);
					i--;
				} else if (listaPiezas[i].transform.position.y > alturaAux && i < listaPiezas.Count-1){
					alturaAux=listaPiezas[i].transform.position.y;
				}
			} else {
				Transform c =listaPiezas[i];
				listaPiezas.Remove(c);
				i--;
			}
		}
		alturaActual=alturaAux;
	}		
	
	public void estabilizar(){
		golpe(2);
		// Freezes every piece except the last so the tower cannot topple after a continue.
		for (int i=0; i<listaPiezas.Count-1; i++){
			if (listaPiezas[i] != null) {
				Transform pieza = listaPiezas[i];
				pieza.GetComponent<Rigidbody>().isKinematic=true;
				pieza.GetComponent<Rigidbody>().useGravity=false;
			}
		}
		limpiarPiezas();
	}
	
	public void eliminarTodo(){
		while (listaPiezas.Count > 0) {
			Transform pieza =listaPiezas[0];
			listaPiezas.Remove(pieza);
			Destroy(pieza.gameObject);
		}
		// Dropping the target to 0 makes moverCamara pan down, which ends a restart in estado 2.
		alturaActual=0;
	}	
	
	public void actualizarPuntaje(){
		// Each scoring event is worth the level number, so at level 3 it adds 3; coins count 1
		// each.
		puntos+=nivelActual;
		
		if (puntos > maxPuntos){
			maxPuntos=puntos;	
			texMaxPuntos.color=Color.yellow;
		}
		
		if (nivelActual > maxNivel){
			maxNivel=nivelActual;
		}
		
		monedas++;
		maxMonedas++;
		guiPuntajes();
		
	}
	
	public void guiPuntajes(){
		texPuntos.text = puntos.ToString();
		texMaxPuntos.text = maxPuntos.ToString();
		texMonedas.text = monedas.ToString();
		texNivel1.text = nivelActual.ToString();
		texNivel2.text = (nivelActual+1).ToString();
		
		// Progress through the level; with 3.5 pieces and 2 left the slider shows 1.5.
		SliNivel.maxValue = piezasActual;
		SliNivel.value = piezasActual-piezas.Count;
	
		actualizarBomba();	
		// Every refresh persists the records and usage counters.
		actualizarValoresPuntajes();
	}
	
	public void actualizarBomba(){
		bombActual++;
		
		// With defaults 5/8/10/15: counts 1–4 give bombSw 0, 5–7 give 1, 8–9 give 2, 10–14 give 3,
		// and 15 or more give 4. The slider shows progress within the current band, and the notice
		// is shown for one second only when the band changes.
		if (bombActual < cantB1){
			btnBomba.image.sprite = imgBomb0;
			SliBomba.maxValue = cantB1;
			SliBomba.value = bombActual;
			bombSw = 0;
			pBomba.SetActive (false);
		} else if (bombActual>=cantB1 && bombActual < cantB2){
			btnBomba.image.sprite = imgBomb1;
			SliBomba.maxValue = (cantB2-cantB1);
			SliBomba.value = (bombActual-cantB1);
			if (bombSw!=1){
				pBomba.SetActive (true);
				Invoke ("apagarBomba",1f);
			}
			bombSw = 1;
		}else if (bombActual>=cantB2 && bombActual < cantB3) {
			btnBomba.image.sprite = imgBomb2;
			SliBomba.maxValue = (cantB3-cantB2);
			SliBomba.value =  (bombActual-cantB2);
			if (bombSw!=2){
				pBomba.SetActive (true);
				Invoke ("apagarBomba",1f);
			}
			bombSw = 2;
		}else if (bombActual>=cantB3 && bombActual < cantBF){
			btnBomba.image.sprite = imgBomb3;
			SliBomba.maxValue = (cantBF-cantB3);
			SliBomba.value =  (bombActual-cantB3);
			if (bombSw!=3){
				pBomba.SetActive (true);
				Invoke ("apagarBomba",1f);
			}
			bombSw = 3;
		}else if (bombActual>=cantBF) {
			btnBomba.image.sprite = imgBombf;
			SliBomba.maxValue = cantBF;
			SliBomba.value =  cantBF;	
			if (bombSw!=4){
				pBomba.SetActive (true);
				Invoke ("apagarBomba",1f);
			}
			bombSw = 4;
		}
	}
	
	private void apagarBomba(){
		pBomba.SetActive (false);
	}
	
	public void activarBomba(){
		if (bombSw >0){
			if (estado == 1 || estado == 3) {
				// Queues type bombSw-1 (0–3) as the very next piece. Setting -1 lets the following
				// actualizarBomba bring the count to 0, which also resets bombSw.
				piezas.Insert(0,bombSw-1);
				bombActual = -1;
				
				if (bombSw > 0 && bombSw <=3){
					usdBombas++;
				} else if (bombSw == 4){
					usdFreeze++;
				}
				
				actualizarBomba();	
			}
		}
	}
	
	public void llenarColores(){
		//Piel 0 Fondo 1 - Blanco
		color1.Add(Color.white);
		color2.Add(Color.black);
		//Piel 10 Fondo 2 - Gris
		color1.Add(new Color(0.47f,0.53f,0.6f));
		color2.Add(new Color(0.7f,0.77f,0.87f));
		//Piel 20 Fondo 3 - Yellow
		color1.Add(new Color(1f,0.85f,0f));
		color2.Add(new Color(0.42f,0.55f,0.13f));
		//Piel 30 Fondo 4 - Aqua3
		color1.Add(new Color(0.13f,0.70f,0.66f));
		color2.Add(new Color(0.18f,0.3f,0.3f));
		//Piel 40 Fondo 5 - Amarillo
		color1.Add(new Color(1f,1f,0f));
		color2.Add(new Color(0f,0.5f,1f));
		//Piel 50 Fondo 6 - Blanco pur
		color1.Add(Color.white);
		color2.Add(new Color(0.4f,0f,0.4f));
		//Piel 60 Fondo 7 - Naranja
		color1.Add(new Color(1f,0.6f,0.2f));
		color2.Add(new Color(0f,0.4f,0.4f));
		//Piel 70 Fondo 8 - Black
		color1.Add(Color.black);
		color2.Add(new Color(0f,0.5f,1f));
		//Piel 80 Fondo 9 - Yellow Crema
		color1.Add(new Color(1f,1f,0.87f));
		color2.Add(new Color(0.5f,0f,1f));
		//Piel 90 Fondo 10 - Purpura
		color1.Add(new Color(0.4f,0f,0.4f));
		color2.Add(new Color(1f,1f,0f));
		
	}
	
	private void inicializarValores(){
		// Stored level minus one, since cambioNivel increments it. Missing keys read as 0.
		nivelActual = PlayerPrefs.GetInt("Nivel")-1;
		maxPuntos = PlayerPrefs.GetInt("Puntos");
		monedas = PlayerPrefs.GetInt("Monedas");
		actSonido = PlayerPrefs.GetInt("Sonido");
		actAds = PlayerPrefs.GetInt ("Publicidad");
		pielActual = PlayerPrefs.GetInt ("Piel");
		cieloActual = PlayerPrefs.GetInt ("Cielo");
		maxNivel = PlayerPrefs.GetInt ("MaxNivel");
		usdBombas = PlayerPrefs.GetInt ("Bombas");
		usdFreeze = PlayerPrefs.GetInt ("Freeze");
		maxMonedas = PlayerPrefs.GetInt("MaxMonedas");
		
		cambiarCielo(cieloActual);
		
		// No saved best score means a first run: start at level 1, with sound and ads on, and save
		// those settings.
		if (maxPuntos == 0) {
			nivelActual = 0;
			actAds = 1;
			actSonido = 1;
			actualizarValoresGlobales();
		}
		
		// cambiarAudio toggles, so setting 1 first makes the toggle apply the stored off state and
		// its icon.
		if (actSonido == 0){
			actSonido = 1;
			cambiarAudio();
		}
		
		if (actAds == 0){
			btnNoAds.gameObject.SetActive(false);	
		}

	}
	
	private void actualizarValoresGlobales(){
		PlayerPrefs.SetInt ("Sonido", actSonido);
		PlayerPrefs.SetInt ("Publicidad", actAds);
	}
	
	private void actualizarValoresPuntajes(){
		PlayerPrefs.SetInt ("Nivel",nivelActual);
		PlayerPrefs.SetInt ("Puntos", maxPuntos);
		PlayerPrefs.SetInt ("Monedas", monedas);
		PlayerPrefs.SetInt ("MaxNivel", maxNivel);
		PlayerPrefs.SetInt ("Bombas", usdBombas);
		PlayerPrefs.SetInt ("Freeze", usdFreeze);
		PlayerPrefs.SetInt ("MaxMonedas", maxMonedas);
	}
	
	private void reiniciarJuego(){
		// Level 0 becomes 1 inside cambioNivel; estado 2 holds spawning until the camera is back
		// at the floor.
		nivelActual=0;
		eliminarTodo();
		estado = 2;
		cambioNivel(0);
		visibleMnu=0;
		visualizarMenu();
	}
	
	private void noAds(){
		actAds = 0;
		actualizarValoresGlobales();
		btnNoAds.gameObject.SetActive(false);		
	}

	private void cambiarAudio(){
		// actSonido 1 means sound is on now, so this branch turns it off.
		if (actSonido == 1) {
			aSource.enabled = false;
			aSource2.enabled = false;
			btnVol.image.sprite = imgvol;
			actSonido = 0;
		} else {
			aSource.enabled = true;
			aSource2.enabled = true;
			btnVol.image.sprite = imgnovol;
			actSonido = 1;
		}
		
		actualizarValoresGlobales();
	}
	
	public void visualizarMenu(){
		// visibleMnu 0 means in play: only the pause button is shown. Otherwise the end menu or
		// the pause menu is chosen by estado.
		if (visibleMnu==0){	
			btnTap.gameObject.SetActive (false);		
			btnRestart.gameObject.SetActive(false);
			btnContinue.gameObject.SetActive(false);
			btnNoAds.gameObject.SetActive(false);
			btnVol.gameObject.SetActive(false);
			btnReturn.gameObject.SetActive(false);
			btnCart.gameObject.SetActive(false);
			btnPausa.gameObject.SetActive (true);
		}else if (estado==0){
			btnTap.gameObject.SetActive (false);		
			btnRestart.gameObject.SetActive(true);
			btnContinue.gameObject.SetActive(true);
			btnNoAds.gameObject.SetActive(true);
			btnVol.gameObject.SetActive(true);
			btnReturn.gameObject.SetActive(true);
			btnCart.gameObject.SetActive(true);
			btnPausa.gameObject.SetActive (false);
			
			// Continue is hidden when no continues remain or no rewarded video is reported
			// available.
			if (continua==0 || !pub.hayVideo("rewardedVideo")){
				btnContinue.gameObject.SetActive(false);	
			}
			
			if (actAds==0){
				btnNoAds.gameObject.SetActive(false);	
			}
		} else if (estado == 3) {
			btnTap.gameObject.SetActive (true);	
			btnRestart.gameObject.SetActive(false);
			btnContinue.gameObject.SetActive(false);
			btnNoAds.gameObject.SetActive(true);
			btnVol.gameObject.SetActive(true);
			btnReturn.gameObject.SetActive(true);
			btnCart.gameObject.SetActive(true);
			btnPausa.gameObject.SetActive (false);
				
			if (continua == 0 || !pub.hayVideo("rewardedVideo")) {
				btnContinue.gameObject.SetActive (false);	
			}
		
			if (actAds==0) {
				btnNoAds.gameObject.SetActive (false);	
			}
		}
	}
	
	public void Continuar(){
		if (actAds==1){
			pub.recompensa(0);	
		} else {
			// Without ads the outcome of a watched rewarded video is set directly, and postVideo
			// resumes.
			pub.tipoVideo=1;
			pub.estadoVideo=1;
			postVideo();
		}
		continua--;
	}

	public void Reiniciar(){	
		// With ads on but no video available, the code goes straight to a restart.
		if (actAds==1 && pub.hayVideo("video")){
			pub.noRecompensa(0);	
		} else {
			pub.tipoVideo=2;
			pub.estadoVideo=1;
			postVideo();
		}
		continua=2;
	}

	/// <summary>
	/// tipoVideo 1 with a shown video (estadoVideo 1 skipped, 2 finished) resumes the current tower;
	/// anything else restarts. The level is lowered first because cambioNivel(0) raises it again.
	/// </summary>
	private void postVideo(){
		if (pub.tipoVideo == 1 && (pub.estadoVideo == 1 || pub.estadoVideo == 2)) {
			// Freezes the standing tower and clears removed pieces before play resumes from the
			// same height.
			estabilizar();	
			estado=1;
			visibleMnu=0;
			visualizarMenu();
			guiPuntajes();
			if (swMov==0){
				crearPieza();
			}
		} else {
			// Example: at level 5 this drops to 4 and cambioNivel(0) returns it to 5, so the level
			// is kept while the score resets; reiniciarJuego goes back to level 1 instead.
			nivelActual--;
			eliminarTodo();
			estado = 2;
			cambioNivel(0);
			visibleMnu=0;
			visualizarMenu();
		}
	}

	private void cambiarPiel(int piel){
		pielActual=piel;
		if (pielActual > 9){
			Material material = materiales[pielActual-10];
			// Only the last listed piece is recoloured; later spawns pick the skin up in
			// crearPieza.
			if (listaPiezas[listaPiezas.Count-1] != null){
				listaPiezas[listaPiezas.Count-1].GetComponent<Renderer>().material=material;
				colorCaja = Color.white;
				listaPiezas[listaPiezas.Count-1].GetComponent<Renderer>().material.color=colorCaja;
			}
		}else{
			if (swColor==1){
				colorCaja = color1[pielActual];
			}else{
				colorCaja = color2[pielActual];
			}
			if (listaPiezas[listaPiezas.Count-1] != null){
				listaPiezas[listaPiezas.Count-1].GetComponent<Renderer>().material.color=colorCaja;
			}

			swColor=swColor*-1;
		}
	}

	private void cambiarMonedas(int mon){
		monedas = mon;
	}
	
	private void cambiarCielo(int cielo){
		cieloActual=cielo;
		// Sky 0 clears the skybox; sky n uses cielos[n-1].
		if (cielo > 0){
			RenderSettings.skybox = cielos[cielo-1];
		} else {
			RenderSettings.skybox = null;
		}
	}
	
	void Pausar(){
		// Pausing cancels the pending spawn; resuming here only switches state and hides the menu.
		if (estado==1){
			CancelInvoke("crearPieza");
			estado=3;
			
			visibleMnu=1;
			visualizarMenu();
		} else if (estado == 3){
			estado=1;	
			visibleMnu=0;
			visualizarMenu();
		}
	}
}

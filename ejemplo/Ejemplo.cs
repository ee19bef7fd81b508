// The host's part: the objects the scene would hold, the frame loop, and the taps read from
// standard input, one command a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Builds the game's scene in memory and drives it from text commands. Montar clears the engine's
/// world, then creates JuegoMain with the game script, the ad script and two audio sources, along
/// with the named clips, materials and sprites, an inactive block template, the camera, side bars,
/// panels, a base, a ground, the texts and sliders, and buttons whose clicks become messages to
/// JuegoMain. Ejecutar turns a line into a tap, a message or a run of frames, and answers with
/// Pantalla's one-line summary of the screen. juego, botones and juegoMain are shared statics, so
/// Montar must run before Ejecutar or Pantalla.
/// </summary>
public static class Ejemplo {
	public static JuegoScript juego;
	public static Dictionary<string, Button> botones;
	static GameObject juegoMain;

	/// <summary>
	/// The GameObject constructor puts the object in play; the caller gets only the new component
	/// and reaches the object through its gameObject.
	/// </summary>
	static T Crear<T> (string nombre) where T : Component, new() {
		return new GameObject(nombre).AddComponent<T>();
	}

	static Button Boton (string nombre, float x, float y, float ancho, float alto, string mensaje) {
		Button b = Crear<Button>(nombre);
		b.image = b.gameObject.AddComponent<Image>();
		b.rect = new Rect(x, y, ancho, alto);
		// A click sends the message by name to every component on JuegoMain. With a null message
		// the button still takes taps, so the buttons beneath it never see them.
		if (mensaje != null) b.onClick.AddListener(() => juegoMain.SendMessage(mensaje));
		// Registered by name so Ejecutar can find its rectangle and Pantalla can list it; a
		// repeated name replaces the earlier entry.
		botones[nombre] = b;
		return b;
	}

	// The scene, on a screen of 1080x1920.
	public static void Montar () {
		// Drops the previous world, pending invokes and coroutines, the time, the skybox and the
		// ad start, so Montar can run again in the same process, as each test does.
		Escena.Limpiar();
		botones = new Dictionary<string, Button>();
		juegoMain = new GameObject("JuegoMain");
		juego = juegoMain.AddComponent<JuegoScript>();
		juegoMain.AddComponent<Publicidad>();
		juego.aSource = juegoMain.AddComponent<AudioSource>();
		juego.aSource2 = juegoMain.AddComponent<AudioSource>();
		juego.sCaja = new AudioClip { name = "sCaja" };
		juego.sFin = new AudioClip { name = "sFin" };
		juego.sBomb = new AudioClip { name = "sBomb" };
		juego.sFreeze = new AudioClip { name = "sFreeze" };
		juego.sNivel = new AudioClip { name = "sNivel" };
		juego.piezas = new List<int>();
		juego.listaPiezas = new List<Transform>();
		juego.color1 = new List<Color>();
		juego.color2 = new List<Color>();
		juego.materiales = new List<Material>();
		juego.cielos = new List<Material>();
		for (int i = 1; i <= 3; i++) {
			juego.materiales.Add(new Material { name = "material" + i });
			juego.cielos.Add(new Material { name = "cielo" + i });
		}

		GameObject cubo = new GameObject("Cubo");
		cubo.AddComponent<Renderer>();
		Rigidbody cuerpo = cubo.AddComponent<Rigidbody>();
		cuerpo.isKinematic = true;
		cuerpo.useGravity = false;
		cubo.AddComponent<CuboScript>();
		// While inactive, the template never falls, never gets Start or Update and is not found by
		// name; Instantiate's clones are new objects and start active.
		cubo.SetActive(false);
		juego.cuboPre = cubo.transform;

		juego.camara = new GameObject("Main Camera").transform;
		juego.camara.position = new Vector3(0, 0, -10);
		juego.barraLateral1 = new GameObject("BarraLateral1").transform;
		juego.barraLateral2 = new GameObject("BarraLateral2").transform;
		juego.pNivel = new GameObject("pNivel");
		juego.pBomba = new GameObject("pBomba");
		// The base's top is at y 0 and it spans x -2 to 2, so a unit block resting on it sits at y
		// 0.5; the ground's top is at y -4.5.
		Solido("Base", -0.5f, 4f);
		Solido("Suelo", -5f, 100f);

		juego.texPuntos = Crear<Text>("texPuntos");
		juego.texMaxPuntos = Crear<Text>("texMaxPuntos");
		juego.texMonedas = Crear<Text>("texMonedas");
		juego.texNivel1 = Crear<Text>("texNivel1");
		juego.texNivel2 = Crear<Text>("texNivel2");
		juego.SliNivel = Crear<Slider>("SliNivel");
		juego.SliBomba = Crear<Slider>("SliBomba");
		juego.imgvol = new Sprite { name = "imgvol" };
		juego.imgnovol = new Sprite { name = "imgnovol" };
		juego.imgBomb0 = new Sprite { name = "imgBomb0" };
		juego.imgBomb1 = new Sprite { name = "imgBomb1" };
		juego.imgBomb2 = new Sprite { name = "imgBomb2" };
		juego.imgBomb3 = new Sprite { name = "imgBomb3" };
		juego.imgBombf = new Sprite { name = "imgBombf" };

		// btnTap covers the whole screen, under the buttons created after it.
		juego.btnTap = Boton("btnTap", 0, 0, 1080, 1920, "clickPieza");
		juego.btnPausa = Boton("btnPausa", 20, 1780, 120, 120, "Pausar");
		juego.btnBomba = Boton("btnBomba", 940, 1780, 120, 120, "activarBomba");
		juego.btnVol = Boton("btnVol", 100, 200, 150, 150, "cambiarAudio");
		juego.btnNoAds = Boton("btnNoAds", 330, 200, 150, 150, "noAds");
		// The store is another screen, which this code doesn't hold.
		juego.btnCart = Boton("btnCart", 600, 200, 150, 150, null);
		juego.btnReturn = Boton("btnReturn", 830, 200, 150, 150, "reiniciarJuego");
		juego.btnRestart = Boton("btnRestart", 200, 500, 300, 150, "Reiniciar");
		juego.btnContinue = Boton("btnContinue", 580, 500, 300, 150, "Continuar");
		// Its Update turns each tap into a click on the topmost active button under it; without it
		// no tap reaches any button.
		new GameObject("EventSystem").AddComponent<EventSystem>();
	}

	// A still block for the tower to stand on, or the ground.
	static void Solido (string nombre, float y, float ancho) {
		GameObject o = new GameObject(nombre);
		o.transform.position = new Vector3(0, y, 0);
		o.transform.localScale = new Vector3(ancho, 1f, ancho);
		Rigidbody r = o.AddComponent<Rigidbody>();
		r.isKinematic = true;
		r.useGravity = false;
	}

	public static void Fotogramas (int n) {
		for (int i = 0; i < n; i++) Escena.Fotograma();
	}

	// One command: toque, a button's name, a number of frames, or "<message> <n>".
	public static string Ejecutar (string comando) {
		// Empty entries are dropped, so extra spaces anywhere are harmless.
		string[] partes = comando.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		int n;
		if (partes.Length == 0) return Pantalla();
		// A lone number runs that many frames with no tap; for example, 60 runs one second.
		if (partes.Length == 1 && int.TryParse(partes[0], out n)) {
			Fotogramas(n);
			return Pantalla();
		}
		if (partes[0] == "toque") {
			// The screen's centre, which among the buttons only btnTap covers.
			Escena.Tocar(new Vector2(540, 960));
		} else if (botones.ContainsKey(partes[0])) {
			Rect r = botones[partes[0]].rect;
			// Taps the centre of the button's rectangle, such as (80, 1840) for btnPausa. If that
			// button is inactive, whichever active button lies beneath it, usually btnTap, gets
			// the click.
			Escena.Tocar(new Vector2(r.x + r.width/2, r.y + r.height/2));
		} else if (partes.Length == 2 && int.TryParse(partes[1], out n)) {
			// A message with no receiver only writes a line to standard error, and the frames
			// below still run.
			juegoMain.SendMessage(partes[0], n);
		} else {
			return "no entiendo: " + comando;
		}
		// 2.5 seconds at 60 frames a second after each tap or message.
		Fotogramas(150);
		return Pantalla();
	}

	// What the screen shows.
	public static string Pantalla () {
		CultureInfo c = CultureInfo.InvariantCulture;
		// Active buttons, then pNivel and pBomba when they show, joined by spaces.
		string visibles = string.Join(" ", botones.Values.Where(b => b.gameObject.activeSelf).Select(b => b.gameObject.name)
			.Concat(new[] { juego.pNivel, juego.pBomba }.Where(p => p.activeSelf).Select(p => p.name)));
		Transform pieza = juego.listaPiezas.LastOrDefault();
		// The last block's x shows only while swMov is 1, and otherwise "-". The invariant culture
		// makes 1.5 print as 1.50 whatever the machine's locale.
		string x = juego.swMov == 1 && pieza != null ? pieza.position.x.ToString("0.00", c) : "-";
		return "puntos " + juego.texPuntos.text + " | mejor " + juego.texMaxPuntos.text + " | monedas " + juego.texMonedas.text
			+ " | nivel " + juego.texNivel1.text + " > " + juego.texNivel2.text
			+ " | barra nivel " + juego.SliNivel.value + "/" + juego.SliNivel.maxValue
			+ " | barra bomba " + juego.SliBomba.value + "/" + juego.SliBomba.maxValue
			+ " | " + visibles + " | camara " + juego.camara.position.y.ToString("0.00", c) + " | pieza x " + x;
	}

	static void Main () {
		Montar();
		Escena.Fotograma();
		Console.WriteLine(Pantalla());
		string linea;
		while ((linea = Console.ReadLine()) != null) Console.WriteLine(Ejecutar(linea));
	}
}

using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in's world is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the example's scene on a fresh preferences file, its output caught.
public class Escenario {
	protected StringWriter salida = new StringWriter();
	protected JuegoScript juego { get { return Ejemplo.juego; } }

	protected Escenario () {
		PlayerPrefs.archivo = Path.GetTempFileName();
		Console.SetOut(salida);
	}

	// With a level, starts as a later launch at that level, sound on, ads as given.
	protected void Arrancar (int nivel = 0, int anuncios = 1) {
		if (nivel > 0) {
			PlayerPrefs.SetInt("Nivel", nivel);
			PlayerPrefs.SetInt("Puntos", 1);
			PlayerPrefs.SetInt("Sonido", 1);
			PlayerPrefs.SetInt("Publicidad", anuncios);
		}
		Ejemplo.Montar();
		Escena.Fotograma();
	}

	protected Transform Ultima () { return juego.listaPiezas[juego.listaPiezas.Count-1]; }

	// Lets the frames pass until the swinging block is past x.
	protected void EsperarHasta (float x) {
		while (Ultima().position.x < x) Escena.Fotograma();
	}
}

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

	// With a level, starts as a later launch at that level, sound and ads on.
	protected void Arrancar (int nivel = 0) {
		if (nivel > 0) {
			PlayerPrefs.SetInt("Nivel", nivel);
			PlayerPrefs.SetInt("Puntos", 1);
			PlayerPrefs.SetInt("Sonido", 1);
			PlayerPrefs.SetInt("Publicidad", 1);
		}
		Ejemplo.Montar();
		Escena.Fotograma();
	}
}

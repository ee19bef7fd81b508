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

	protected void Arrancar () {
		Ejemplo.Montar();
		Escena.Fotograma();
	}
}

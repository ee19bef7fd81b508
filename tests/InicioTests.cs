/*
 * Checks a first launch: level, ads and sound are saved as 1, there is no skybox, there are three
 * blocks, and the bottom banner and the opening screen line appear. Over 300 frames, five seconds,
 * the waiting block keeps its height and swings between minus and plus aperturaActual, and a tap
 * releases it and queues the next block.
 */
using UnityEngine;
using Xunit;

public class InicioTests : Escenario {
	[Fact]
	public void PrimerArranqueEnNivelUnoConBanner () {
		Arrancar();
		Assert.Equal(1, juego.nivelActual);
		Assert.Equal(1, PlayerPrefs.GetInt("Nivel"));
		Assert.Equal(1, PlayerPrefs.GetInt("Publicidad"));
		Assert.Equal(1, PlayerPrefs.GetInt("Sonido"));
		Assert.Null(RenderSettings.skybox);
		Assert.Equal(3, juego.piezas.Count);
		Assert.Contains("banner: BannerBajo", salida.ToString());
		Assert.StartsWith("puntos 0 | mejor 0 | monedas 0 | nivel 1 > 2", Ejemplo.Pantalla());

		Transform pieza = juego.listaPiezas[0];
		float minimo = 0, maximo = 0;
		for (int i = 0; i < 300; i++) {
			Escena.Fotograma();
			minimo = System.Math.Min(minimo, pieza.position.x);
			maximo = System.Math.Max(maximo, pieza.position.x);
			Assert.Equal(juego.alturaSalida, pieza.position.y);
		}
		Assert.Equal(-juego.aperturaActual, minimo, 3);
		Assert.Equal(juego.aperturaActual, maximo, 3);

		Ejemplo.Ejecutar("toque");
		Assert.False(pieza.GetComponent<Rigidbody>().isKinematic);
		Assert.Equal(2, juego.listaPiezas.Count);
	}
}

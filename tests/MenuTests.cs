/*
 * Checks the pause and end menus through button taps. The tests cover pausing, which holds the
 * next block and the swing, and continuing after a loss, with or without a video and at most twice
 * a run. They also cover restarting, returning to level 1, the sound and ad switches, the store's
 * messages, and what a second launch reads back from the saved preferences.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Escenario {
	// Drops the block past the base's edge, onto the ground.
	void Perder () {
		EsperarHasta(2.1f);
		Ejemplo.Ejecutar("toque");
		Assert.Equal(0, juego.estado);
	}

	[Fact]
	public void PausarDetieneLaPiezaPendienteYTocarReanuda () {
		Arrancar();
		// A raw tap with a single frame releases the block, so the pause comes before the next
		// block is due.
		Escena.Tocar(new Vector2(540, 960));
		Escena.Fotograma();
		Ejemplo.Ejecutar("btnPausa");
		// While paused, the next block has not appeared; btnPausa is hidden, the menu buttons show
		// and btnTap stays visible.
		Assert.Single(juego.listaPiezas);
		Assert.Contains("| btnTap btnBomba btnVol btnNoAds btnCart btnReturn |", Ejemplo.Pantalla());
		Ejemplo.Ejecutar("btnTap");
		Assert.Equal(2, juego.listaPiezas.Count);
		Ejemplo.Ejecutar("btnPausa");
		float x = Ultima().position.x;
		Ejemplo.Fotogramas(30);
		// After the second pause, the swinging block keeps its x over 30 frames.
		Assert.Equal(x, Ultima().position.x);
	}

	[Fact]
	public void ContinuarConVideoMantieneLaTorreDosVecesPorPartida () {
		Arrancar(40);
		Perder();
		Ejemplo.Ejecutar("btnContinue");
		Assert.Contains("video: rewardedVideo", salida.ToString());
		Assert.Equal(1, juego.estado);
		Assert.Equal(2, juego.listaPiezas.Count);
		Assert.Equal(40, juego.nivelActual);
		juego.finalizar();
		// After one continue, a loss still offers another; after the second continue it does not.
		Assert.True(juego.btnContinue.gameObject.activeSelf);
		Ejemplo.Ejecutar("btnContinue");
		juego.finalizar();
		Assert.False(juego.btnContinue.gameObject.activeSelf);
	}

	[Fact]
	public void ContinuarSinAnunciosNoMuestraVideo () {
		Arrancar(40);
		Perder();
		Ejemplo.Ejecutar("btnNoAds");
		Ejemplo.Ejecutar("btnContinue");
		Assert.DoesNotContain("video:", salida.ToString());
		Assert.Equal(1, juego.estado);
		Assert.Equal(2, juego.listaPiezas.Count);
	}

	[Fact]
	public void SinVideoListoNoSeOfreceContinuar () {
		Arrancar(40, 0);
		Perder();
		Assert.False(juego.btnContinue.gameObject.activeSelf);
		Assert.False(juego.btnNoAds.gameObject.activeSelf);
		Assert.DoesNotContain("banner:", salida.ToString());
		// A video asked for with no content loaded fails, and the run starts again.
		juego.pub.recompensa(0);
		Assert.Equal(3, juego.pub.estadoVideo);
		Assert.Empty(juego.listaPiezas);
		juego.pub.noRecompensa(0);
		Assert.Equal(3, juego.pub.estadoVideo);
	}

	[Fact]
	public void ReiniciarConVideoQuitaLaTorreYBajaLaCamara () {
		Arrancar(2);
		for (int i = 0; i < 3; i++) Ejemplo.Ejecutar("toque");
		Ejemplo.Fotogramas(100);
		juego.finalizar();
		// Zeroing continua shows that the restart sets it back to 2.
		juego.continua = 0;
		Ejemplo.Ejecutar("btnRestart");
		Assert.Contains("video: video", salida.ToString());
		Assert.Equal(0, juego.puntos);
		Assert.Equal(2, juego.nivelActual);
		Assert.Equal(2, juego.continua);
		Assert.Equal(0f, juego.camara.position.y);
		Assert.Single(juego.listaPiezas);
		Assert.Equal(7f, Ultima().position.y);
	}

	[Fact]
	public void ReiniciarSinAnunciosNoMuestraVideo () {
		Arrancar(40, 0);
		Perder();
		Ejemplo.Ejecutar("btnRestart");
		Assert.DoesNotContain("video:", salida.ToString());
		Assert.Equal(40, juego.nivelActual);
		Assert.Single(juego.listaPiezas);
	}

	[Fact]
	public void VolverAlNivelUno () {
		Arrancar(5);
		Ejemplo.Ejecutar("toque");
		Ejemplo.Ejecutar("btnPausa");
		Ejemplo.Ejecutar("btnReturn");
		Assert.Equal(1, juego.nivelActual);
		Assert.Single(juego.listaPiezas);
		Assert.Equal(1, PlayerPrefs.GetInt("Nivel"));
	}

	[Fact]
	public void ElSonidoSeApagaYSeEnciende () {
		Arrancar();
		Ejemplo.Ejecutar("btnPausa");
		Ejemplo.Ejecutar("btnVol");
		Assert.False(juego.aSource.enabled || juego.aSource2.enabled);
		// Muted shows imgvol and sound on shows imgnovol, and Sonido is saved each time.
		Assert.Equal(juego.imgvol, juego.btnVol.image.sprite);
		Assert.Equal(0, PlayerPrefs.GetInt("Sonido"));
		Ejemplo.Ejecutar("btnVol");
		Assert.True(juego.aSource.enabled && juego.aSource2.enabled);
		Assert.Equal(juego.imgnovol, juego.btnVol.image.sprite);
		Assert.Equal(1, PlayerPrefs.GetInt("Sonido"));
	}

	[Fact]
	public void SinAnunciosSeGuardaYOcultaElBoton () {
		Arrancar(2);
		Ejemplo.Ejecutar("btnNoAds");
		Assert.Equal(0, PlayerPrefs.GetInt("Publicidad"));
		Assert.False(juego.btnNoAds.gameObject.activeSelf);
	}

	[Fact]
	public void LaTiendaCambiaPielCieloYMonedas () {
		Arrancar();
		// Store choices are sent as "<message> <n>" commands.
		Ejemplo.Ejecutar("cambiarPiel 3");
		Assert.Contains(juego.colorCaja, new[] { juego.color1[3], juego.color2[3] });
		Assert.Equal(juego.colorCaja, Ultima().GetComponent<Renderer>().material.color);
		Ejemplo.Ejecutar("cambiarPiel 11");
		Assert.Equal("material2", Ultima().GetComponent<Renderer>().material.name);
		Assert.Equal(Color.white, Ultima().GetComponent<Renderer>().material.color);
		Ejemplo.Ejecutar("cambiarCielo 2");
		Assert.Equal("cielo2", RenderSettings.skybox.name);
		// Sky 0 clears the skybox.
		Ejemplo.Ejecutar("cambiarCielo 0");
		Assert.Null(RenderSettings.skybox);
		Ejemplo.Ejecutar("cambiarMonedas 50");
		Assert.Equal(50, juego.monedas);
	}

	[Fact]
	public void UnSegundoArranqueLeeLoGuardadoYUnArranqueMudoSigueMudo () {
		Arrancar();
		for (int i = 0; i < 4; i++) Ejemplo.Ejecutar("toque");
		Ejemplo.Ejecutar("btnPausa");
		Ejemplo.Ejecutar("btnVol");
		Ejemplo.Ejecutar("btnNoAds");
		// Cleared so the banner check below sees only the second launch.
		salida.GetStringBuilder().Clear();
		// With no level, Arrancar leaves the test's preferences file as it is, so this launch
		// reads back what the first one saved.
		Arrancar();
		Assert.Equal(2, juego.nivelActual);
		Assert.Equal(5, juego.maxPuntos);
		Assert.Equal(4, juego.monedas);
		Assert.False(juego.aSource.enabled || juego.aSource2.enabled);
		Assert.False(juego.btnNoAds.gameObject.activeSelf);
		Assert.DoesNotContain("banner:", salida.ToString());
	}
}

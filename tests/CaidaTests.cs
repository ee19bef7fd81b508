/*
 * Checks the stacking game as driven through Ejemplo's commands and Escena's falling boxes. The
 * tests cover where released blocks come to rest, when the next block appears, scoring and saving,
 * levelling up, the camera following the tower, bombs and freeze blocks, losing onto the ground,
 * and the level and bomb-meter tables. Each test first builds a fresh scene with Arrancar, at
 * level 1 or at a saved level.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class CaidaTests : Escenario {
	[Fact]
	public void LaPiezaCaeSobreLaTorreYLaSiguienteSaleDosSegundosDespues () {
		Arrancar();
		Ejemplo.Ejecutar("toque");
		Transform primera = juego.listaPiezas[0];
		// A raw tap with a counted run of frames, since Ejecutar would always add 150.
		Escena.Tocar(new Vector2(540, 960));
		Ejemplo.Fotogramas(115);
		Assert.Equal(2, juego.listaPiezas.Count);
		Ejemplo.Fotogramas(10);
		// The next block appears between 115 and 125 frames after the tap, about two seconds at 60
		// frames a second.
		Assert.Equal(3, juego.listaPiezas.Count);
		// Unit blocks stacked on the base's top at 0 rest at 0.5 and 1.5.
		Assert.Equal(0.5f, primera.position.y, 3);
		Assert.Equal(1.5f, juego.listaPiezas[1].position.y, 3);
		Assert.Equal(7.5f, Ultima().position.y, 3);
	}

	[Fact]
	public void AterrizarPuntuaYGuarda () {
		Arrancar(3);
		Ejemplo.Ejecutar("toque");
		Assert.Contains("sonido: sCaja", salida.ToString());
		// One landing at level 3 scores 3 and earns one coin, and the best score and the coins are
		// saved under Puntos and Monedas.
		Assert.Equal(3, juego.puntos);
		Assert.Equal(3, juego.maxPuntos);
		Assert.Equal(1, juego.monedas);
		Assert.Equal(Color.yellow, juego.texMaxPuntos.color);
		Assert.Equal(3, PlayerPrefs.GetInt("Puntos"));
		Assert.Equal(1, PlayerPrefs.GetInt("Monedas"));
	}

	[Fact]
	public void LaUltimaPiezaSubeDeNivel () {
		Arrancar();
		for (int i = 0; i < 3; i++) Ejemplo.Ejecutar("toque");
		Assert.DoesNotContain("sonido: sNivel", salida.ToString());
		Escena.Tocar(new Vector2(540, 960));
		// The level-up sound comes in the tap's own frame, not at a landing.
		Escena.Fotograma();
		Assert.Contains("sonido: sNivel", salida.ToString());
		Assert.True(juego.pNivel.activeSelf);
		Assert.Equal(2, juego.nivelActual);
		// This is level 2 by the table in LaTablaDeNiveles: the aperture is 0.5 + 0.05 × 2 = 0.6,
		// and the block count is ceil(3 + 0.5 × 2) = 4.
		Assert.Equal(0.6f, juego.aperturaActual, 4);
		Assert.Equal(0.01f, juego.velocidadActual, 4);
		Assert.Equal(4, juego.piezas.Count);
	}

	[Fact]
	public void LaCamaraSigueLaAlturaDeLaTorre () {
		Arrancar();
		for (int i = 0; i < 3; i++) Ejemplo.Ejecutar("toque");
		Ejemplo.Fotogramas(100);
		Assert.Equal(1.5f, juego.camara.position.y, 3);
		// The side bars sit 7 to either side of the camera and 10 below it.
		Assert.Equal(new Vector3(7f, juego.camara.position.y-10f, 0), juego.barraLateral1.position);
		Assert.Equal(new Vector3(-7f, juego.camara.position.y-10f, 0), juego.barraLateral2.position);
	}

	[Fact]
	public void LaBombaDestruyeLasPiezasCercanasYBajaLaTorre () {
		Arrancar();
		for (int i = 0; i < 4; i++) Ejemplo.Ejecutar("toque");
		Assert.Equal("imgBomb1", juego.btnBomba.image.sprite.name);
		Ejemplo.Ejecutar("btnBomba");
		Ejemplo.Ejecutar("toque");
		Assert.Equal(1, Ultima().GetComponent<CuboScript>().tipo);
		Assert.Equal(Color.red, juego.colorCajaEsp);
		Ejemplo.Ejecutar("toque");
		Assert.Contains("sonido: sBomb", salida.ToString());
		// Five blocks stood at 0.5 to 4.5 and the tier-1 bomb landed at 5.5 with a radius of 1.5.
		// The block at 4.5, 1 away, goes with it, and the one at 3.5, at least 2 away, stays. The
		// block at 10.5 is the waiting one.
		Assert.Equal(new[] { 0.5f, 1.5f, 2.5f, 3.5f, 10.5f }, juego.listaPiezas.Select(p => (float)Math.Round(p.position.y, 3)));
		Assert.Equal(3.5f, juego.alturaActual);
	}

	[Fact]
	public void ElHieloCongelaTodoMenosLaUltima () {
		Arrancar();
		while (juego.bombSw < 4) Ejemplo.Ejecutar("toque");
		Ejemplo.Ejecutar("btnBomba");
		Ejemplo.Ejecutar("toque");
		Transform hielo = Ultima();
		Assert.Equal(4, hielo.GetComponent<CuboScript>().tipo);
		Assert.Equal(Color.blue, juego.colorCajaEsp);
		Ejemplo.Ejecutar("toque");
		Assert.Contains("sonido: sFreeze", salida.ToString());
		Assert.All(juego.listaPiezas.Where(p => p != hielo), p => Assert.True(p.GetComponent<Rigidbody>().isKinematic));
		Assert.False(hielo.GetComponent<Rigidbody>().isKinematic);
	}

	[Fact]
	public void UnaPiezaQueCaeAlSueloTerminaLaPartida () {
		Arrancar(40);
		// A level high enough for the swing to pass x 2.1, beyond the base's half-width of 2, so
		// the block misses the base and lands on the ground.
		EsperarHasta(2.1f);
		Ejemplo.Ejecutar("toque");
		Assert.Contains("sonido: sFin", salida.ToString());
		Assert.Equal(0, juego.estado);
		// After a loss btnTap and btnPausa are hidden and no block is swinging.
		Assert.EndsWith("btnBomba btnVol btnNoAds btnCart btnReturn btnRestart btnContinue | camara 0.00 | pieza x -", Ejemplo.Pantalla());
	}

	[Fact]
	public void UnaPiezaQueSobresaleDelBordeSigueCayendo () {
		Arrancar(40);
		Ultima().localScale = new Vector3(1, 1, 1);
		juego.piezas[0] = 7;
		Ejemplo.Ejecutar("toque");
		EsperarHasta(1.2f);
		Ejemplo.Ejecutar("toque");
		Assert.Equal(1, juego.estado);
		// The second block, released at x 1.2 or more, comes to rest at 0.5 on the base rather
		// than on the first block. That is not a loss, and two landings at level 40 score 80.
		Assert.Equal(0.5f, juego.listaPiezas[1].position.y, 3);
		Assert.Equal(80, juego.puntos);
	}

	[Fact]
	public void TocarUnBotonNoSueltaLaPiezaYSinNivelDeBombaNoHayBomba () {
		Arrancar();
		Ejemplo.Ejecutar("toque");
		Transform pieza = Ultima();
		Ejemplo.Ejecutar("btnBomba");
		// btnBomba lies over btnTap, so the tap clicks it, the waiting block stays kinematic and
		// no new block is added.
		Assert.True(pieza.GetComponent<Rigidbody>().isKinematic);
		Assert.Equal(2, juego.piezas.Count);
		Assert.Equal(0, juego.bombSw);
	}

	[Fact]
	public void ElMedidorDeBombaPasaPorSusNiveles () {
		Arrancar();
		string[] imagenes = { "imgBomb0", "imgBomb1", "imgBomb2", "imgBomb3", "imgBombf" };
		for (int b = 2; b <= 15; b++) {
			juego.actualizarBomba();
			// b is the meter's value after each call. The tiers start at 5, 8, 10 and 15, and
			// pBomba shows only on the call that reaches one. The 61 frames, just over a second,
			// separate the calls.
			int nivel = b < 5 ? 0 : b < 8 ? 1 : b < 10 ? 2 : b < 15 ? 3 : 4;
			Assert.Equal(nivel, juego.bombSw);
			Assert.Equal(imagenes[nivel], juego.btnBomba.image.sprite.name);
			Assert.Equal(b == 5 || b == 8 || b == 10 || b == 15, juego.pBomba.activeSelf);
			Ejemplo.Fotogramas(61);
		}
		Assert.Equal(15, juego.SliBomba.value);
	}

	[Fact]
	public void LaTablaDeNiveles () {
		Arrancar();
		for (int nivel = 2; nivel <= 22; nivel++) {
			Ejemplo.juego.SendMessage("cambioNivel", 1);
			// For each level from 2 to 22, the first index of prPieza holding 100 is 4 at level 2,
			// 5 up to level 5, 6 up to 10, 7 up to 20 and 8 beyond. For example, level 5 gives
			// ceil(5.5) = 6 blocks and an aperture of 0.75.
			int tipoMayor = nivel <= 2 ? 4 : nivel <= 5 ? 5 : nivel <= 10 ? 6 : nivel <= 20 ? 7 : 8;
			Assert.Equal(tipoMayor, Array.IndexOf(juego.prPieza, 100));
			Assert.Equal((int)Math.Ceiling(3 + 0.5 * nivel), juego.piezas.Count);
			Assert.Equal(0.5f + 0.05f * nivel, juego.aperturaActual, 4);
		}
	}
}

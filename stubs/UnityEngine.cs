// Stand-in for the Unity engine (UnityEngine), not a rebuild of it: only the members that src/ and
// the example call. Escena holds the objects in play and runs the frame loop, 60 frames a second.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static float Distance (Vector3 a, Vector3 b) {
			return (float)Math.Sqrt((a.x-b.x)*(a.x-b.x) + (a.y-b.y)*(a.y-b.y) + (a.z-b.z)*(a.z-b.z));
		}
	}

	public struct Quaternion {
		public static Quaternion identity = new Quaternion();
	}

	public struct Color {
		public float r, g, b, a;
		public Color (float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1f; }
		public static Color red = new Color(1f,0f,0f), blue = new Color(0f,0f,1f), yellow = new Color(1f,0.92f,0.016f);
		public static Color white = new Color(1f,1f,1f), black = new Color(0f,0f,0f);
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public bool Contains (Vector2 p) { return p.x >= x && p.x < x+width && p.y >= y && p.y < y+height; }
	}

	public static class Mathf {
		public static float Abs (float f) { return Math.Abs(f); }
	}

	public class Object {
		public string name;
		internal bool destruido;

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator == (Object a, Object b) {
			bool nulaA = ReferenceEquals(a, null) || a.destruido;
			bool nulaB = ReferenceEquals(b, null) || b.destruido;
			return nulaA || nulaB ? nulaA && nulaB : ReferenceEquals(a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public override bool Equals (object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode () { return base.GetHashCode(); }

		// Clones the component's object and its components, fields copied, and puts the clone in play.
		public static T Instantiate<T> (T original, Vector3 posicion, Quaternion rotacion) where T : Component {
			GameObject fuente = original.gameObject;
			GameObject copia = new GameObject(fuente.name + "(Clone)");
			copia.componentes.Clear();
			foreach (Component c in fuente.componentes) {
				Component k = (Component)c.MemberwiseClone();
				k.gameObject = copia;
				k.alClonar();
				copia.componentes.Add(k);
			}
			copia.transform = copia.GetComponent<Transform>();
			copia.transform.position = posicion;
			return (T)copia.componentes[fuente.componentes.IndexOf(original)];
		}

		/// <summary>
		/// Takes effect at once and takes the object out of play, unlike Unity, which delays
		/// destruction to the end of the frame. It also casts to GameObject, so passing a component
		/// throws, where Unity would remove only that component.
		/// </summary>
		public static void Destroy (Object o) {
			GameObject g = (GameObject)o;
			g.destruido = true;
			foreach (Component c in g.componentes) c.destruido = true;
			Escena.objetos.Remove(g);
		}
	}

	public class GameObject : Object {
		internal List<Component> componentes = new List<Component>();
		internal bool activo = true;
		public Transform transform;

		public GameObject (string nombre) {
			name = nombre;
			transform = AddComponent<Transform>();
			Escena.objetos.Add(this);
		}

		public bool activeSelf { get { return activo; } }
		/// <summary>
		/// Only sets the flag and calls no OnEnable or OnDisable, unlike Unity.
		/// </summary>
		public void SetActive (bool valor) { activo = valor; }

		public static GameObject Find (string nombre) {
			return Escena.objetos.FirstOrDefault(o => o.activo && o.name == nombre);
		}

		public T AddComponent<T> () where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			componentes.Add(c);
			return c;
		}

		public T GetComponent<T> () where T : class {
			return componentes.OfType<T>().FirstOrDefault();
		}

		public void SendMessage (string metodo, object valor = null) {
			if (!Enviar(metodo, valor == null ? null : new object[] { valor })) {
				Console.Error.WriteLine("SendMessage " + metodo + " has no receiver!");
			}
		}

		internal bool Enviar (string metodo, object[] args) {
			bool hubo = false;
			foreach (Component c in componentes.ToList()) hubo |= Escena.Llamar(c, metodo, args);
			return hubo;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T> () where T : class { return gameObject.GetComponent<T>(); }
		public void SendMessage (string metodo, object valor = null) { gameObject.SendMessage(metodo, valor); }
		internal virtual void alClonar () {}
	}

	public class Transform : Component {
		public Vector3 position;
		public Vector3 localScale = new Vector3(1f,1f,1f);
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool iniciado;
		internal override void alClonar () { iniciado = false; }

		public void Invoke (string metodo, float segundos) {
			Escena.invocaciones.Add((this, metodo, Escena.tiempo+segundos));
		}
		public void CancelInvoke (string metodo) {
			Escena.invocaciones.RemoveAll(i => i.quien == this && i.metodo == metodo);
		}
		/// <summary>
		/// As in Unity, the coroutine runs up to its first yield at once, but this version returns
		/// nothing. A yield of anything but WaitForSeconds resumes once the frame's time has passed
		/// it, which for a coroutine started in an Update is later that same frame, where Unity
		/// waits for the next frame.
		/// </summary>
		public void StartCoroutine (IEnumerator rutina) { Escena.Avanzar(rutina); }
	}

	public class WaitForSeconds {
		public float segundos;
		public WaitForSeconds (float segundos) { this.segundos = segundos; }
	}

	public class Material : Object {
		public Color color = Color.white;
		internal Material Copia () { return new Material { name = name, color = color }; }
	}

	// Each renderer keeps its own copy of the material it is given.
	public class Renderer : Component {
		Material propio = new Material();
		public Material material { get { return propio; } set { propio = value.Copia(); } }
		internal override void alClonar () { propio = propio.Copia(); }
	}

	public class Rigidbody : Component {
		public bool isKinematic;
		public bool useGravity = true;
		internal float velocidad;
		internal GameObject apoyo;
	}

	public class Collision {
		public GameObject gameObject;
	}

	public class AudioClip : Object {}
	public class Sprite : Object {}

	public class AudioSource : Behaviour {
		public float volume = 1f;
		public void PlayOneShot (AudioClip clip) {
			if (enabled) Console.WriteLine("sonido: " + clip.name);
		}
	}

	public static class RenderSettings {
		public static Material skybox;
	}

	public enum TouchPhase { Began }
	public struct Touch { public TouchPhase phase; }

	// Taps come as mouse-downs; no touch is ever down here.
	public static class Input {
		public static Vector3 mousePosition;
		static Touch[] toques = new Touch[0];
		public static int touchCount { get { return toques.Length; } }
		public static Touch GetTouch (int indice) { return toques[indice]; }
		public static bool GetMouseButtonDown (int boton) { return boton == 0 && Escena.toque; }
	}

	// Kept as "key value" lines in a plain text file in the working directory.
	public static class PlayerPrefs {
		public static string archivo = "PlayerPrefs.txt";

		static Dictionary<string, int> Leer () {
			if (!File.Exists(archivo)) return new Dictionary<string, int>();
			return File.ReadAllLines(archivo).Select(l => l.Split(' ')).Where(p => p.Length == 2)
				.ToDictionary(p => p[0], p => int.Parse(p[1]));
		}
		public static int GetInt (string clave) {
			int valor;
			return Leer().TryGetValue(clave, out valor) ? valor : 0;
		}
		public static void SetInt (string clave, int valor) {
			Dictionary<string, int> todo = Leer();
			todo[clave] = valor;
			File.WriteAllLines(archivo, todo.Select(p => p.Key + " " + p.Value));
		}
	}

	// The engine's part: the objects in play and the frame loop.
	public static class Escena {
		internal static List<GameObject> objetos = new List<GameObject>();
		internal static float tiempo;
		internal static bool toque;
		internal static List<(MonoBehaviour quien, string metodo, float hora)> invocaciones = new List<(MonoBehaviour, string, float)>();
		static List<(IEnumerator rutina, float hora)> rutinas = new List<(IEnumerator, float)>();

		public static void Limpiar () {
			objetos.Clear();
			invocaciones.Clear();
			rutinas.Clear();
			tiempo = 0;
			toque = false;
			RenderSettings.skybox = null;
			Monetization.Monetization.iniciado = false;
		}

		// A tap is a mouse-down for the next frame.
		public static void Tocar (Vector2 punto) {
			Input.mousePosition = new Vector3(punto.x, punto.y, 0);
			toque = true;
		}

		public static void Fotograma () {
			foreach (Rigidbody r in Vivos<Rigidbody>()) Caer(r);
			foreach (MonoBehaviour b in Vivos<MonoBehaviour>()) {
				if (b.enabled && !b.iniciado && !b.destruido) {
					b.iniciado = true;
					Llamar(b, "Start", null);
				}
			}
			foreach (MonoBehaviour b in Vivos<MonoBehaviour>()) {
				if (b.enabled && b.iniciado && !b.destruido && b.gameObject.activo) Llamar(b, "Update", null);
			}
			tiempo += 1f/60f;
			foreach (var i in invocaciones.Where(i => i.hora <= tiempo).ToList()) {
				invocaciones.Remove(i);
				if (!i.quien.destruido) Llamar(i.quien, i.metodo, null);
			}
			foreach (var r in rutinas.Where(r => r.hora <= tiempo).ToList()) {
				rutinas.Remove(r);
				Avanzar(r.rutina);
			}
			toque = false;
		}

		// A body's box is position +- localScale/2. It falls and lands on the highest other box whose top
		// it crosses and whose x range holds its centre; a new contact sends OnCollisionEnter to both.
		static void Caer (Rigidbody r) {
			if (r.isKinematic || !r.useGravity || r.destruido) return;
			Transform t = r.transform;
			r.velocidad -= 9.81f/60f;
			float bajo = t.position.y - t.localScale.y/2, paso = r.velocidad/60f, techo = float.MinValue;
			Rigidbody apoyo = null;
			foreach (Rigidbody o in Vivos<Rigidbody>()) {
				Transform p = o.transform;
				float arriba = p.position.y + p.localScale.y/2;
				if (o != r && arriba <= bajo+0.001f && arriba > bajo+paso && arriba > techo
						&& Mathf.Abs(t.position.x - p.position.x) <= p.localScale.x/2) {
					apoyo = o;
					techo = arriba;
				}
			}
			if (apoyo == null) {
				t.position.y += paso;
				return;
			}
			t.position.y = techo + t.localScale.y/2;
			r.velocidad = 0;
			if (r.apoyo != apoyo.gameObject) {
				r.apoyo = apoyo.gameObject;
				r.gameObject.Enviar("OnCollisionEnter", new object[] { new Collision { gameObject = apoyo.gameObject } });
				apoyo.gameObject.Enviar("OnCollisionEnter", new object[] { new Collision { gameObject = r.gameObject } });
			}
		}

		static List<T> Vivos<T> () {
			return objetos.Where(o => o.activo).SelectMany(o => o.componentes.OfType<T>()).ToList();
		}

		internal static void Avanzar (IEnumerator rutina) {
			if (rutina.MoveNext()) {
				WaitForSeconds espera = rutina.Current as WaitForSeconds;
				rutinas.Add((rutina, tiempo + (espera == null ? 0f : espera.segundos)));
			}
		}

		// Calls a method by its name, private ones too; false when the object has none.
		internal static bool Llamar (object destino, string metodo, object[] args) {
			int n = args == null ? 0 : args.Length;
			MethodInfo m = destino.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(x => x.Name == metodo && x.GetParameters().Length == n);
			if (m == null) return false;
			m.Invoke(destino, BindingFlags.DoNotWrapExceptions, null, args, null);
			return true;
		}
	}
}

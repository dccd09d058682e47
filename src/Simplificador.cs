using System.Collections.Generic;

namespace GeneradorCircuitos {
	/// <summary>
	/// Reduces a list of layouts to unique closed ones, comparing them by canonical string.
	/// </summary>
	public class Simplificador {
		private int[] pistas;
		private bool sinPuentes;
		private List<string> circuitos = new List<string> ();

		public Simplificador (List<Circuito> listaCircuitos, int[] pistas, bool sinPuentes)
		{
			foreach (Circuito c in listaCircuitos) {
				circuitos.Add (c.toString ());
			}
			this.pistas = pistas;
			this.sinPuentes = sinPuentes;
		}
		public List<Circuito> simplificar () {
			/*** PASO 1: Transforma los circuitos en cadenas canónicas ***/
			for (int i=0;i<circuitos.Count;i++) {
				circuitos [i] = canonizar (circuitos [i]);
			}
			/*** PASO 2: ordena e ignora los repetidos ***/
			circuitos.Sort();
			List<string> circuitosSinRepetidos = new List<string> ();
			// An empty canonical string equals the starting value and is dropped.
			string last = "";
			foreach (string current in circuitos) {
				// Works only because the list is sorted, so equal strings are adjacent.
				if (current != last) {
					last = current;
					circuitosSinRepetidos.Add (current);
				}
			} 
			return pasarCircuitosStringACircuitos (circuitosSinRepetidos);
		}

		/// <summary>
		/// Splits each paired piece into two halves, then merges pairs back, so different spellings
		/// of the same turn end up identical.
		/// </summary>
		public string canonizar (string cOrigen) {
			return cOrigen
				/*** BLOQUEA LA SIMPLIFICACIÓN DE CURVAS */
				.Replace ("D","CC")	// 2 radios (sale en sentido contrario)
				.Replace ("C","BB")	// 1 radio (sale en el mismo sentido)
				.Replace ("F","EE")	// 1 radio (sale en sentido contrario)
				.Replace ("f","ee")	// 2 radios (sale en el mismo sentido)
				.Replace ("H","GG")	// 2 radios (sale en sentido contrario)
				.Replace ("h","gg")	// 4 radios (sale en el mismo sentido)
				/*** MATA ESTOS DOBLES CON GIRO A ALGO QUE NO EXISTE */
				.Replace ("BB","C")
				.Replace ("CC","D")
				.Replace ("EE","F")
				.Replace ("ee","f")
				.Replace ("GG","H")
				.Replace ("gg","h");
		}
		
		public List<Circuito> pasarCircuitosStringACircuitos (List<string> circuitos) {
			List<Circuito> res = new List<Circuito> ();
			foreach (string cs in circuitos) {
				Circuito c = new Circuito (cs, sinPuentes);
				// Open layouts are discarded.
				if (c.circuitoCerrado) {
					res.Add (c);
				}
			}
			return res;
		}

	}
}

/*
 * Saves a list of circuits to an XML file and loads it back, together with the shared settings:
 * size, error, areas, bridges flag, difficulty and tracks. Circuits are stored as their string
 * form, because XmlSerializer writes only public fields and properties. cargar restores Circuito's
 * static settings, and recuperarCircuitos then turns the strings back into circuits, so cargar
 * should run first.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;

namespace GeneradorCircuitos
{
	public class SalvaCircuitos
	{
		public int[] pistas;
		public int error;
		public bool sinPuentes;
		public int dificultad;
		public Area[] areas;
		public int ancho = 400;
		public int alto = 200;
		/** La lista de cadenas tiene que ser pública para poder salvarla **/
		public List<string> circuitos = new List<string>();
	
		/// <summary>
		/// XmlSerializer needs this parameterless constructor to create the object while
		/// deserializing.
		/// </summary>
		public SalvaCircuitos () {
		}
		public SalvaCircuitos (List<Circuito> listaCircuitos, Area[] listaAreas, bool sinPuentes, int dificultad, int[]pistas, int error)
		{
			// Circuito's static dimensions are copied here so that cargar can restore them later.
			this.ancho = (int) Circuito.ancho;
			this.alto = (int) Circuito.alto;
			this.sinPuentes = sinPuentes;
			this.dificultad = dificultad;
			this.pistas = pistas;
			this.error = error;
			foreach (Circuito c in listaCircuitos) {
				circuitos.Add(c.toString());
			}
			this.areas = listaAreas;
		}

		public static void salvar (SalvaCircuitos sc, string archivo) {
			StreamWriter sw = null;
			try {
				XmlSerializer xs = new XmlSerializer(typeof(SalvaCircuitos));
				sw = new StreamWriter (archivo);
				xs.Serialize(sw, sc);
			} catch (Exception ex) {
				// Any failure, whether opening the file or serializing, is rethrown as a plain
				// Exception that keeps only the original message.
				throw new Exception ("No puedo salvar el archivo de la competición. Error original: " + ex.Message);
			} finally {
				if (sw != null) {
					sw.Close ();
				}
			}
		}
		
		public static SalvaCircuitos cargar (string archivo) {
			SalvaCircuitos sc = null;
			FileStream fs = null;
			try {
				XmlSerializer xs = new XmlSerializer(typeof(SalvaCircuitos));
				fs = new FileStream (archivo, FileMode.Open);
				XmlReaderSettings settings = new XmlReaderSettings ();
				// Any DOCTYPE makes the read fail, and with no resolver no external entities are
				// fetched.
				settings.DtdProcessing = DtdProcessing.Prohibit;
				settings.XmlResolver = null;
				using (XmlReader reader = XmlReader.Create (fs, settings)) {
					sc = (SalvaCircuitos) xs.Deserialize (reader);
				}
				FileInfo fileinfo = new FileInfo (archivo);
				// This changes the process-wide current directory to the loaded file's folder, so
				// later relative paths resolve there.
				Environment.CurrentDirectory = fileinfo.DirectoryName;
			} catch (Exception ex) {
				throw new Exception ("Problemas al leer el archivo " + archivo + ". Error original: " + ex.Message);
			} finally {
				if (fs != null) {
					fs.Close ();
				}
			}
			/* Completar los campos que no se han generado */
			Circuito.ancho = sc.ancho;
			Circuito.alto = sc.alto;
			Circuito.error = sc.error;
			Circuito.areas = sc.areas;
			Circuito.maxAreas = sc.areas.Count();
			return sc;
		}
	
		public List<Circuito> recuperarCircuitos () {
			List<Circuito> res = new List<Circuito>();
			foreach (string c in circuitos) {
				// Every string is parsed with the saved sinPuentes flag, after cargar has set
				// Circuito's statics.
				res.Add (new Circuito ( c, sinPuentes ));
			}
			return res;
		}
	}
}

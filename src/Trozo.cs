namespace GeneradorCircuitos {
	/// <summary>
	/// Declaration order matters: each value is added to 'A' or 'a' to form the piece letter, e.g.
	/// R20 = 3 gives 'D'.
	/// </summary>
	public enum TipoPista {
		cierre = 0,	// Cierre: 2 radios
		R10,	// 10
		R20,	// 20
		R40,	// 40
		mediaR1,	// 1/2 de una curva de radio 0.5 grados
		R1,		// 1 grado	radio=60/pi
		mediaR2,	// 1/2 de una curva de radio 1 grado
		R2,		// 2 grados	radio=60/pi/2
		R3,		// 3 grados	radio=60/pi/3
		R4,		// 4 grados	radio=60/pi/4
		R5,		// 5 grados	radio=60/pi/5
	}
	
	/** PARA DEFINIR TROZOS */
	public class Trozo {
		public double p3x,p3y,p4x,p4y;
		public bool girada;
		public int tipoPista;
		public Trozo (int tipoPista, bool girada, double x3, double y3, double x4,double y4) {
			this.tipoPista = tipoPista;
			this.girada = girada;
			this.p3x = x3;
			this.p3y = y3;
			this.p4x = x4;
			this.p4y = y4;
		}
		public char toChar () {
			if (girada) {
				// Lower case marks a turned piece: R10 turned gives 'b'.
				return (char) ('a'+tipoPista);
			} else {
				return (char) ('A'+tipoPista);
			}
		}
	} 
}

/*
 * Defines the track pieces by where their end edge p3–p4 lies, relative to a start edge from (0,
 * 0) to (0, anchoPista). The static constructor builds the base pieces, then precomputes each one
 * rotated to 16 headings, both as is and mirrored. Circuito picks entries from these tables by
 * type and heading. Types 0–3 are straights of length 5, 10, 20 and 40; types 4–10 are arcs.
 */
using System;

namespace GeneradorCircuitos
{
    public struct Pista
    {
        public static int cantidadDePistasDiferentes = 11;
        public static String[] NOMBRE_PISTA = {"cierre","R10","R20","R40","mediaR1","R1","mediaR2","R2","R3","R4","R5"};
        public const double anchoPista = 17.8;
        public static Pista[] pistas = new Pista[cantidadDePistasDiferentes];
        /// <summary>
        /// Indexed [type, heading]. Table entries receive only p3 and p4, so their other fields
        /// stay 0.
        /// </summary>
        public static Pista[,] pistasNormales = new Pista[cantidadDePistasDiferentes,16];
        public static Pista[,] pistasGiradas = new Pista[cantidadDePistasDiferentes, 16];
        /// <summary>
        /// Offsets from the start point (0, 0). p2 is the other start corner, and p3 and p4 end
        /// anchoPista apart.
        /// </summary>
        public double p2x;
        public double p2y;
        public double p3x;
        public double p3y;
        public double p4x;
        public double p4y;
        /// <summary>
        /// Per-piece lane and border values passed in from the constructor.
        /// </summary>
        public double bordeInterior;
        public double carrilInterior;
        public double carrilExterior;
        public double bordeExterior;

        static Pista()
        {
            double radio;
            double anguloPista;

            pistas[0] = new Pista(5,0,5,anchoPista , 5, 5, 5, 5);
            pistas[1] = new Pista(10,0,10,anchoPista , 10, 10, 10, 10);
            pistas[2] = new Pista(20,0,20,anchoPista , 20, 20, 20, 20);
            pistas[3] = new Pista(40,0,40,anchoPista , 40, 40, 40, 40);

            // An arc with inner radius r turns about the centre (0, r + anchoPista): p3 lies on
            // the outer circle and p4 on the inner one. Example: r = 6 and π/4 give p3 ≈ (16.83,
            // 6.97) and p4 ≈ (4.24, 19.56), which are 17.8 apart.
            radio = 6;
            anguloPista = Math.PI / 4;
            pistas[5] = new Pista((radio + anchoPista) * Math.Sin(anguloPista), radio + anchoPista - (radio + anchoPista) * Math.Cos(anguloPista), radio * Math.Sin(anguloPista), radio + anchoPista - radio * Math.Cos(anguloPista), 6.15, 8.34, 15.4, 24.15);

            anguloPista = Math.PI / 8;
            pistas[4] = new Pista((radio + anchoPista) * Math.Sin(anguloPista), radio + anchoPista - (radio + anchoPista) * Math.Cos(anguloPista), radio * Math.Sin(anguloPista), radio + anchoPista - radio * Math.Cos(anguloPista), 3.075, 4.17, 7.7, 12.075);

            // The radius grows by one track width at each step, giving 23.8 for types 6–7, 41.6
            // for type 8, 59.4 for type 9 and 77.2 for type 10. The statement order therefore
            // matters.
            radio += anchoPista;
            anguloPista = Math.PI / 4;
            pistas[7] = new Pista((radio + anchoPista) * Math.Sin(anguloPista), radio + anchoPista - (radio + anchoPista) * Math.Cos(anguloPista), radio * Math.Sin(anguloPista), radio + anchoPista - radio * Math.Cos(anguloPista), 24.15, 22.46, 29.51, 42.15);

            anguloPista = Math.PI / 8;
            pistas[6] = new Pista((radio+anchoPista) * Math.Sin(anguloPista), radio + anchoPista - (radio + anchoPista) * Math.Cos(anguloPista), radio * Math.Sin(anguloPista), radio + anchoPista - radio * Math.Cos(anguloPista), 12.075, 11.23, 14.755, 21.075);

            radio += anchoPista;
            anguloPista = Math.PI / 8;
            pistas[8] = new Pista((radio+anchoPista)*Math.Sin(anguloPista), radio + anchoPista- (radio + anchoPista) * Math.Cos(anguloPista), radio * Math.Sin(anguloPista), radio + anchoPista - radio * Math.Cos(anguloPista) , 42.15, 18.28, 21.81, 60.15);

            radio += anchoPista;
            anguloPista = Math.PI / 8;
            pistas[9] = new Pista((radio + anchoPista) * Math.Sin(anguloPista), radio + anchoPista - (radio + anchoPista) * Math.Cos(anguloPista), radio * Math.Sin(anguloPista), radio + anchoPista - radio * Math.Cos(anguloPista), 60.15, 25.34, 28.87, 78.15);

            radio += anchoPista;
            // This arc turns by π/16, half of one heading step.
            anguloPista = Math.PI / 16;
            pistas[10] = new Pista((radio + anchoPista) * Math.Sin(anguloPista), radio + anchoPista - (radio + anchoPista) * Math.Cos(anguloPista), radio * Math.Sin(anguloPista), radio + anchoPista - radio * Math.Cos(anguloPista), 0, 16.2, 17.96, 0);

            // Both tables read the base pieces, so they must be built after them.
            calcularNormales();
            calcularGiradas();

        }

        /// <summary>
        /// Column j rotates the piece by jπ/8, since angulo = -jπ/8 and ny = sin(jπ/8). Example:
        /// column 12 turns the start edge (0, 17.8) into (17.8, 0), the same edge Circuito maps to
        /// heading 12.
        /// </summary>
        private static void calcularNormales()
        {
            Pista p;
            double angulo;
            for (int i = 0; i < cantidadDePistasDiferentes; i++)
            {
                p = pistas[i];
                angulo = 0;
                for(int j=0;j<16;j++)
                {
                    double ny = -Math.Sin(angulo);
                    double nx = Math.Cos(angulo);
                    pistasNormales[i,j].p3x = p.p3x * nx - p.p3y * ny;
                    pistasNormales[i,j].p3y = p.p3x * ny + p.p3y * nx;
                    pistasNormales[i,j].p4x = p.p4x * nx - p.p4y * ny;
                    pistasNormales[i,j].p4y = p.p4x * ny + p.p4y * nx;
                    angulo -= Math.PI / 8;
                }
            }
            

        }

        /// <summary>
        /// Reflects y about half the track width, then swaps the end points so p3 stays on p1's
        /// side; the arc then curves towards -y. p is a copy, so pistas is unchanged, and straights
        /// come out identical to their normal form.
        /// </summary>
        private static void calcularGiradas()
        {
            double angulo = 0;
            Pista p;
            for (int i = 0; i < cantidadDePistasDiferentes; i++)
            {


                p = pistas[i];
                p.p3y = p.p3y * -1 + anchoPista;
                p.p4y = p.p4y * -1 + anchoPista;
                double paso = p.p3x;
                p.p3x = p.p4x;
                p.p4x = paso;
                paso = p.p3y;
                p.p3y = p.p4y;
                p.p4y = paso;

                angulo = 0;
                for (int j = 0; j < 16; j++)
                {
                    double ny = -Math.Sin(angulo);
                    double nx = Math.Cos(angulo);
                    pistasGiradas[i, j].p3x = p.p3x * nx - p.p3y * ny;
                    pistasGiradas[i, j].p3y = p.p3x * ny + p.p3y * nx;
                    pistasGiradas[i, j].p4x = p.p4x * nx - p.p4y * ny;
                    pistasGiradas[i, j].p4y = p.p4x * ny + p.p4y * nx;
                    angulo -= Math.PI / 8;
                    
                }
            }
        }

        /// <summary>
        /// p2 is fixed at (0, anchoPista) for every piece.
        /// </summary>
        public Pista(double x3, double y3, double x4, double y4, double bI, double cI, double cE, double bE)
        {
            this.p2x = 0;
            this.p2y = anchoPista;
            this.p3x = x3;
            this.p3y = y3;
            this.p4x = x4;
            this.p4y = y4;
            this.bordeInterior = bI;
            this.carrilInterior = cI;
            this.carrilExterior = cE;
            this.bordeExterior = bE;

        }
    }
}

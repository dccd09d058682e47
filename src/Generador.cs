/*
 * Runs a randomized depth-first search over piece sequences, cloning the circuit and the
 * remaining-piece counts at every branch so sibling branches stay independent. Each level starts
 * at a random piece type and wraps through all types once. Curves are tried both normal and
 * mirrored, while types 0 to 3 are tried normal only. A running difficulty prunes branches past
 * the maximum, closed circuits are reported to the form, and empezar signals the end once the
 * whole search returns.
 */
using System;

namespace GeneradorCircuitos
{
    public class Generador
    {
        /// <summary>
        /// Remaining count for each piece type, indexed like Pista.pistas.
        /// </summary>
        int[] quedanIni;
        Circuito cirIni;
        Random aleatorio = new Random();
        public Principal formularioPrincipal;
        int dificultadMaxima = 20;
        bool pintarParcial;
        bool sinPuentes;

        public Generador(int[] quedan, Circuito cir, Principal form, int dificultad,bool sinPuentes,bool depurar)
        {
            quedanIni = quedan;
            cirIni = cir;
            formularioPrincipal = form;
            dificultadMaxima = dificultad;
            this.sinPuentes = sinPuentes;
            pintarParcial = depurar;
        }

        public void empezar()
        {
            generar(quedanIni, cirIni, 0,0);
            formularioPrincipal.informarAcabado();
        }

        /// <summary>
        /// After reporting a closed circuit the branch stops, but the caller's loop keeps exploring
        /// siblings, so several circuits can be reported.
        /// </summary>
        public void generar(int[] quedan, Circuito cir, int dificultad, int sentidoAnterior)
        {
            // Checked before closure, so a closed circuit whose difficulty is over the maximum is
            // never reported.
            if(dificultad>dificultadMaxima)
            {
                return;
            }
            if (cir.circuitoCerrado)
            {
                formularioPrincipal.informarDeCircuitoEncontrado(cir);
                return;
            }
            if (pintarParcial)
            {
                formularioPrincipal.voyPorEsteCircuito(cir);
            }
            int ini = aleatorio.Next(0, Pista.cantidadDePistasDiferentes);
            int seleccion = ini;
            do
            {
                int[] copiaQuedan;
                if (quedan[seleccion] > 0)
                {
                    Circuito copiaCir = cir.Clone();
                    if(copiaCir.añadirPista(seleccion,false,sinPuentes))
                    {
                        copiaQuedan = (int[])quedan.Clone();
                        copiaQuedan[seleccion]--;
                        // Direction code: 0 for types 0–3, 1 for a normal curve, 2 for a mirrored
                        // curve.
                        int sentido = 0;
                        if (seleccion > 3)
                        {
                            sentido = 1;
                        }

                        

                        generar(copiaQuedan, copiaCir,nuevaDificultad(dificultad, seleccion,sentido,sentidoAnterior),sentido);
                    }
                    

                    if (seleccion > 3)
                    {
                        copiaCir = cir.Clone();
                        if(copiaCir.añadirPista(seleccion, true,sinPuentes))
                        {
                            copiaQuedan = (int[])quedan.Clone();
                            copiaQuedan[seleccion]--;

                            

                            generar(copiaQuedan, copiaCir,nuevaDificultad(dificultad, seleccion,2,sentidoAnterior),2);
                        }
                        
                    }
                    

                }
                seleccion = (seleccion + 1) % Pista.cantidadDePistasDiferentes;
            } while (seleccion!=ini) ;
        }

        

        /// <summary>
        /// Straights lower the difficulty and curves raise it, sharper curves more. Two consecutive
        /// curves in opposite directions multiply the rise by 6. Example: previous 1, now 2, type 5
        /// adds 24. A straight between curves resets the previous direction to 0, which avoids the
        /// multiplier.
        /// </summary>
        private int nuevaDificultad(int dificultad,int tipoPista,int sentidoPista, int sentidoPistaAnterior) {
            int _dificultad = dificultad;
            int multiplicador = 1;
            if(sentidoPistaAnterior>0 && sentidoPista>0 && sentidoPistaAnterior!=sentidoPista )
            {
                multiplicador = 6;
            }
            switch(tipoPista)
            {
                case 1:
                    _dificultad--;
                    break;
                case 2:
                    _dificultad-=2;
                    break;
                case 3:
                    _dificultad-=4;
                    break;
                case 4:
                case 5:
                    _dificultad+=4*multiplicador;
                    break;
                case 6:
                case 7:
                    _dificultad+=2*multiplicador;
                    break;
                case 8:
                    _dificultad+=multiplicador;
                    break; 
                case 0:
                case 9:
                case 10:
                    break;
                
            }

            return _dificultad;
        }

        /// <summary>
        /// Read at the next generar call.
        /// </summary>
        public void cambiaDepuración(bool depurar)
        {
            pintarParcial = depurar;
        }

        /// <summary>
        /// Read by the next añadirPista call in the search.
        /// </summary>
        public void cambiaSinPuentes(bool sinPuentes)
        {
            this.sinPuentes = sinPuentes;
        }

    }
}

/*
 * Builds a closed track as a chain of pieces, each attached to the open end edge p3–p4 left by the
 * piece before. añadirPista measures the heading of that edge and fetches the matching pre-rotated
 * piece from Pista's tables. It accepts the piece only if it stays inside the current area and,
 * when crossings are forbidden, does not land inside the track already laid. An accepted piece
 * then either closes on the start edge p1–p2 or may advance to the next area. The start edge,
 * areas and tolerances are static, so every instance shares them and each constructor call resets
 * them for all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GeneradorCircuitos
{
    public class Circuito
    {
        /// <summary>
        /// Heading step: 16 steps cover the full circle, matching the 16 columns of Pista's
        /// rotation tables.
        /// </summary>
        private const double ANGULOMASPEQUEÑO = Math.PI / 8;
        private const double CIRCULOCOMPLETO = 2 * Math.PI;
        /// <summary>
        /// Start edge shared by all instances; a piece closes the track when its end edge lands on
        /// it.
        /// </summary>
        public static double p1x, p1y;
        public static double p2x, p2y;
        /// <summary>
        /// Waypoint of the next area; both end points must come within cierreArea of it to advance
        /// areaActual.
        /// </summary>
        public double ap1x, ap1y;
        /// <summary>
        /// Current open end edge; p4 stays anchoPista away from p3, and the next piece is placed
        /// relative to p3.
        /// </summary>
        public double p3x, p3y;
        public double p4x, p4y;
        /// <summary>
        /// Distance tolerance for matching the end edge to the start edge.
        /// </summary>
        public static double error = 1;
        public static double cierreArea = 20;
        public bool circuitoCerrado = false;
        public static double ancho = 400;
        public static double alto = 200;
        public static Area[] areas;
        public static int maxAreas = 1;
        public int areaActual = 0;

        public List<Trozo> pistas = new List<Trozo>();
        /// <summary>
        /// Starts at area 0's point with a vertical start edge reaching anchoPista towards +y, then
        /// lays an initial 40-long straight (type 3) towards +x.
        /// </summary>
        public Circuito(double ancho,double alto,double error,Area[] areas,int maxAreas)
        {
            Circuito.ancho = ancho;
            Circuito.alto = alto;
            Circuito.error = error;
            Circuito.areas = areas;
            Circuito.maxAreas = maxAreas;
            areaActual = 0;
            
            p1x = areas[0].px;
            p1y = areas[0].py;
            p2x = p1x;
            p2y = p1y + Pista.anchoPista;
            p3x = p1x + 40;
            p3y = p1y;
            p4x = p2x + 40;
            p4y = p2y;
            pistas.Add(new Trozo(3, false, p3x,p3y,p4x,p4y));
            // With a single area the waypoint is the start point itself.
            if(maxAreas>1)
            {
                ap1x = areas[1].px;
                ap1y = areas[1].py;
            }else
            {
                ap1x = areas[0].px;
                ap1y = areas[0].py;
            }
        }

        /// <summary>
        /// Rebuilds a track from a string of piece codes, using the static areas and maxAreas
        /// already set by the other constructor. The end edge starts on the start edge, so no
        /// initial straight is added here.
        /// </summary>
        public Circuito(String s,bool sinPuentes)
        {

            p1x = areas[0].px;
            p1y = areas[0].py;
            areaActual = 0;
            p2x = p1x;
            p2y = p1y + Pista.anchoPista;
            p3x = p1x;
            p3y = p1y;
            p4x = p2x;
            p4y = p2y;
            if (maxAreas > 1)
            {
                ap1x = areas[1].px;
                ap1y = areas[1].py;
            }
            else
            {
                ap1x = areas[0].px;
                ap1y = areas[0].py;
            }

            int tp = 0;
            bool girada = false;

            foreach (char c in s)
            {
                // Lowercase codes mean the mirrored piece: 'd' gives type 3 mirrored and 'D' gives
                // type 3 normal.
                if (c >= 'a')
                {
                    girada = true;
                    tp = c - 'a';
                }
                else
                {
                    girada = false;
                    tp = c - 'A';
                }

                // The result is ignored, so a rejected piece is skipped and the next character
                // continues from the unchanged end edge.
                añadirPista(tp,girada,sinPuentes);
            }

        }

        public bool añadirPista(int tp, bool girada, bool sinPuentes)
        {
            // Heading of the end edge from p3 to p4, measured from +y. Example: edge (0, 17.8)
            // gives angle 0 and column 0. Edge (17.8, 0) gives acos(0) = π/2; sx is negative, so
            // the angle becomes 3π/2 and i = 12.
            double dx = p4x - p3x;
            double dy = p4y - p3y;
            double h = Math.Sqrt(dx * dx + dy * dy);
            double sx = -dx / h;
            double angulo = Math.Acos(dy / h);
            if(sx<0)
            {
                angulo = CIRCULOCOMPLETO - angulo;
            }
            // Rounds to the nearest step; an angle close to 2π rounds to 16, which the modulo
            // wraps to 0.
            int i = Convert.ToInt32(angulo/ANGULOMASPEQUEÑO);
            i = i % 16;

            Pista p;
            if (girada)
            {
                p = Pista.pistasGiradas[tp, i];
            }
            else
            {
                p = Pista.pistasNormales[tp, i];
            }

            
            // Table offsets are relative to the old p3, which acts as the piece's local origin.
            double _p3x = p3x + p.p3x;
            double _p3y = p3y + p.p3y;
            double _p4x = p3x + p.p4x;
            double _p4y = p3y + p.p4y;

            // Only the two new end points are tested against the current area's rectangle, not the
            // curve between them.
            if (_p3y > areas[areaActual].dy || _p4y > areas[areaActual].dy || _p3x > areas[areaActual].dx || _p4x > areas[areaActual].dx ||
                _p3x < areas[areaActual].ox || _p4x < areas[areaActual].ox || _p3y < areas[areaActual].oy || _p4y < areas[areaActual].oy)
            {
                return false;
            }
            
            // A piece that lands on the start edge is accepted without the crossing and area
            // checks.
            if (cerradoPorPuntos(_p3x, _p3y, _p4x, _p4y))
            {
                circuitoCerrado = true;
            }
            else
            {
                if(sinPuentes)
                {
                    // Rejects the piece if either new corner, or the centre of the quad between
                    // the old and new edges, lies inside the track traced so far.
                    if (dentroCircuito(_p3x, _p3y))
                    {
                        return false;
                    }
                    if (dentroCircuito(_p4x, _p4y))
                    {
                        return false;
                    }
                    double puntoLineaX = (_p3x + p3x + _p4x + p4x)/4;
                    double puntoLineaY = (_p3y + p3y + _p4y + p4y)/4;
                    if(dentroCircuito(puntoLineaX,puntoLineaY))
                    {
                        return false;
                    }
                    // A 40-long straight is also probed at two more points using the 20-long
                    // straight at the same heading. Mirroring leaves a straight unchanged, so the
                    // giradas table gives the same offsets as the normal one.
                    if(tp==3)
                    {
                        Pista p2 = Pista.pistasGiradas[2, i];

                        double _p2p3x = p3x + p2.p3x;
                        double _p2p3y = p3y + p2.p3y;
                        double _p2p4x = p3x + p2.p4x;
                        double _p2p4y = p3y + p2.p4y;

                        // Averages the corners at 20 along with the start corners. At heading 0
                        // this is (p3x + 10, p3y + 8.9).
                        double puntoL2X = (_p2p3x + p3x + _p2p4x + p4x) / 4;
                        double puntoL2Y = (_p2p3y + p3y + _p2p4y + p4y) / 4;
                        if (dentroCircuito(puntoL2X,puntoL2Y))
                        {
                            return false;
                        }

                        // These two lines must run before the next two, because they add to the
                        // first-half p3 before it is moved on. The result is the 40-along corners.
                        _p2p4x = _p2p3x + p2.p4x;
                        _p2p4y = _p2p3y + p2.p4y;
                        _p2p3x = _p2p3x + p2.p3x;
                        _p2p3y = _p2p3y + p2.p3y;

                        // Averages the far corners of the second half with the piece's start
                        // corners.
                        puntoL2X = (_p2p3x + p3x + _p2p4x + p4x) / 4;
                        puntoL2Y = (_p2p3y + p3y + _p2p4y + p4y) / 4;
                        if (dentroCircuito(puntoL2X,puntoL2Y))
                        {
                            return false;
                        }

                    }
                }
                // Example with maxAreas = 3: moving from area 0 to 1 targets areas[2]; moving from
                // 1 to 2 fails 2 < 2, so the waypoint returns to areas[0].
                if(areaCompletada(_p3x, _p3y, _p4x, _p4y))
                {
                    areaActual++;
                    if (areaActual < maxAreas-1)
                    {
                        ap1x = areas[areaActual + 1].px;
                        ap1y = areas[areaActual + 1].py;
                    }
                    else
                    {
                        ap1x = areas[0].px;
                        ap1y = areas[0].py;
                    }
                }
                
            }
           
            // The new end edge becomes the base for the next piece, and the piece is recorded for
            // the crossing test.
            p3x = _p3x;
            p3y = _p3y;
            p4x = _p4x;
            p4y = _p4y;
            pistas.Add(new Trozo(tp, girada, p3x, p3y, p4x, p4y));
            return true;
        }
        /// <summary>
        /// Rotates the base piece on the fly from the edge's unit vector instead of using the
        /// tables. It bounds points by the global ancho and alto with a margin of 5, and has no
        /// area progression or centre-point check.
        /// </summary>
        public bool añadirPistaLEPASAALGOYNOSEQUEES(int tp,bool girada,bool sinPuentes)
        {
            Pista p = Pista.pistas[tp];
            double punto3x,punto3y,punto3xr,punto3yr,punto4x,punto4y,punto4xr,punto4yr;

            // p is a copy of the struct, so mirroring here leaves Pista.pistas unchanged. The y
            // reflection about half the width is followed by a swap, so p3 stays on the p3 side of
            // the track.
            if(girada)
            {
                p.p3y = p.p3y * -1 + Pista.anchoPista;
                p.p4y = p.p4y * -1 + Pista.anchoPista;
                double paso = p.p3x;
                p.p3x = p.p4x;
                p.p4x = paso;
                paso = p.p3y;
                p.p3y = p.p4y;
                p.p4y = paso;
            }

            double dx = p4x - p3x;
            double dy = p4y - p3y;
            double h = Math.Sqrt(dx * dx + dy * dy);
            double dxr = -dx / h;
            double dyr = dy / h;

            // Rotation with cos = dy/h and sin = -dx/h. For the start edge (0, 17.8) this is the
            // identity.
            punto3x = p.p3x * dyr - p.p3y * dxr;
            punto3y = p.p3x * dxr + p.p3y * dyr;
            punto4x = p.p4x * dyr - p.p4y * dxr;
            punto4y = p.p4x * dxr + p.p4y * dyr;

            punto3xr = p3x + punto3x;
            punto3yr = p3y + punto3y;
            punto4xr = p3x + punto4x;
            punto4yr = p3y + punto4y;

            if (punto3yr > alto || punto4yr > alto || punto3xr > ancho || punto4xr > ancho || 
                punto3xr < 5 || punto4xr < 5 || punto3yr < 5 || punto4yr < 5)
            {
                return false;
            }

            if(cerradoPorPuntos(punto3xr,punto3yr,punto4xr,punto4yr))
            {
                circuitoCerrado = true;
            }
            else
            {
                if(sinPuentes)
                {
                    if (dentroCircuito(punto3xr,punto3yr))
                    {
                        return false;
                    }
                    if (dentroCircuito(punto4xr,punto4yr))
                    {
                        return false;
                    }
                }

            }

            p3x = punto3xr;
            p3y = punto3yr;
            p4x = punto4xr;
            p4y = punto4yr;
            pistas.Add(new Trozo(tp,girada,p3x,p3y,p4x,p4y));
            return true;
        }

        

        /// <summary>
        /// Same test as cerradoPorPuntos, applied to the committed end edge.
        /// </summary>
        public bool cerrado()
        {
            if(Math.Sqrt((p3x-p1x)*(p3x-p1x)+(p3y-p1y)*(p3y-p1y))<error)
            {
                if (Math.Sqrt((p4x-p2x)*(p4x-p2x)+(p4y-p2y)*(p4y-p2y))<error)
                {
                    return true;
                }
            }
            
            return false;
        }

        private bool areaCompletada(double _p3x, double _p3y, double _p4x, double _p4y)
        {

            // No waypoint is pending once the last area is current.
            if (areaActual == maxAreas - 1)
            {
                return false;
            }

            if (Math.Sqrt((_p3x - ap1x) * (_p3x-ap1x) + (_p3y - ap1y) * (_p3y-ap1y)) < cierreArea)
            {
                if (Math.Sqrt((_p4x - ap1x) * (_p4x-ap1x) + (_p4y - ap1y) * (_p4y-ap1y)) < cierreArea)
                {
                    return true;
                }
            }

            return false;

        }

        /// <summary>
        /// p3 must match p1 and p4 must match p2, so reaching the start edge with its sides swapped
        /// does not count as closed.
        /// </summary>
        private bool cerradoPorPuntos(double _p3x,double _p3y,double _p4x,double _p4y)
        {
            if (Math.Sqrt((_p3x - p1x) * (_p3x-p1x) + (_p3y - p1y) * (_p3y-p1y)) < error)
            {
                if (Math.Sqrt((_p4x - p2x) * (_p4x-p2x) + (_p4y - p2y) * (_p4y-p2y)) < error)
                {
                    return true;
                }
            }
            return false;
        }

        public Circuito Clone()
        {
            Circuito c = (Circuito)this.MemberwiseClone();
            // The list is copied so that pieces appended to the clone do not appear in the
            // original; the static fields remain shared.
            c.pistas = new List<Trozo>(this.pistas);
            return c;
        }

        /// <summary>
        /// Even-odd test on a polygon made of the start edge, the chain of p3 points, the chain of
        /// p4 points, and the current end edge. An odd crossing count means inside.
        /// </summary>
        private bool dentroCircuito(double px,double py)
        {
            int intersecciones = 0;

            double puntop1x = p1x;
            double puntop1y = p1y;
            double puntop2x = p2x;
            double puntop2y = p2y;
            intersecciones += intersecta(px,py,puntop1x,puntop1y,puntop2x,puntop2y);
            foreach (Trozo t in pistas)
            {
                intersecciones += intersecta(px, py, puntop1x, puntop1y, t.p3x, t.p3y);
                intersecciones += intersecta(px, py, puntop2x, puntop2y, t.p4x, t.p4y);
                puntop1x = t.p3x;
                puntop1y = t.p3y;
                puntop2x = t.p4x;
                puntop2y = t.p4y;
            }
            intersecciones += intersecta(px, py, this.p3x, this.p3y, this.p4x, this.p4y);
            if(intersecciones%2==0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns 1 when a ray from (px, py) towards +x crosses the segment. The half-open y range
        /// stops a shared vertex from being counted twice, and horizontal segments never count,
        /// which avoids dividing by zero. Example: point (0, 5) against (10, 0)–(10, 10) gives
        /// xinters = 10, so it counts.
        /// </summary>
        private int intersecta(double px, double py, double vp1x,double vp1y, double vp2x, double vp2y)
        {
            if (py > Math.Min(vp1y, vp2y) && py <= Math.Max(vp1y, vp2y) && px <= Math.Max(vp1x, vp2x))
            {
                if (vp1y != vp2y)
                {
                    double xinters = (py - vp1y) * (vp2x - vp1x) / (vp2y - vp1y) + vp1x;
                    if (vp1x == vp2x || px <= xinters)
                    {
                        return 1;
                    }
                }
            }
            return 0;
        }

        public String toString()
        {
            // One character per recorded piece, in order, including the initial straight.
            string s = "";
            foreach (Trozo t in pistas)
            {
                s += t.toChar();
            }
            return s;
        }
    }
}

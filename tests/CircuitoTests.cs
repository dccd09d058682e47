using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GeneradorCircuitos
{
    /// <summary>
    /// The rules the search rests on; Circuito's statics are shared, so no test runs in parallel.
    /// </summary>
    public class CircuitoTests
    {
        static Area[] tablero = { new Area(0, 0, 400, 200, 150, 80) };

        [Fact]
        public void añadirPistaRechazaLaQueSaleDelAreaYConSinPuentesLaQueCruza()
        {
            // The first straight ends at x = 190; the next one would end at 230, past dx = 220.
            Circuito c = new Circuito(400, 200, 1, new Area[] { new Area(0, 0, 220, 200, 150, 80) }, 1);
            Assert.False(c.añadirPista(3, false, false));
            Assert.Equal("D", c.toString());
            Assert.Equal(190, c.p3x, 6);

            // Six R1 turn 270 degrees, so a straight then runs over the first one.
            c = new Circuito(400, 200, 1, tablero, 1);
            for (int i = 0; i < 6; i++)
            {
                Assert.True(c.añadirPista(5, false, true));
            }
            double p3x = c.p3x, p3y = c.p3y;
            Assert.True(c.Clone().añadirPista(3, false, false));
            Assert.False(c.añadirPista(3, false, true));
            Assert.Equal("DFFFFFF", c.toString());
            Assert.Equal(p3x, c.p3x);
            Assert.Equal(p3y, c.p3y);
        }

        [Fact]
        public void alLlegarAlPuntoDeLaSiguienteAreaPasaAElla()
        {
            Area[] areas = { new Area(0, 0, 250, 200, 100, 50), new Area(150, 0, 400, 200, 180, 50) };
            Circuito c = new Circuito(400, 200, 1, areas, 2);
            Assert.True(c.añadirPista(3, false, true));
            Assert.Equal(1, c.areaActual);
            // Now area 1 bounds the track: x = 260 is past area 0 but inside area 1.
            Assert.True(c.añadirPista(3, false, true));
            Assert.True(c.añadirPista(3, false, true));
            Assert.Equal(260, c.p3x, 6);
        }

        [Fact]
        public void toStringSeLeeConElConstructorDeCadena()
        {
            Circuito c = new Circuito(400, 200, 1, new Area[] { new Area(0, 0, 400, 200, 100, 50) }, 1);
            foreach (int tp in new int[] { 5, 5, 5, 5, 3, 5, 5, 5, 5 })
            {
                Assert.True(c.añadirPista(tp, tp == 5, true));
            }
            Assert.True(c.circuitoCerrado);

            Circuito leido = new Circuito(c.toString(), true);
            Assert.Equal("DffffDffff", leido.toString());
            Assert.True(leido.circuitoCerrado);
            Assert.Equal(c.p4x, leido.p4x, 6);
            Assert.Equal(c.p4y, leido.p4y, 6);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace GeneradorCircuitos
{
    /// <summary>
    /// The jobs of the main window, driven through its controls; they need an X display.
    /// </summary>
    public class PrincipalTests
    {
        static Principal abrir()
        {
            Principal p = new Principal();
            p.Show();
            return p;
        }

        /// <summary>
        /// R40 = 1 and R1 = 8 from (100, 50) close only as DFFFFDFFFF and DffffDffff.
        /// </summary>
        static void generarEjemplo(Principal p, int dificultad)
        {
            p.cantidades[3].Value = 1;
            p.cantidades[5].Value = 8;
            p.areasTexto.Text = "0 0 400 200 100 50";
            p.dificultadCampo.Value = dificultad;
            p.sinPuentesCasilla.Checked = true;
            p.generarBoton.PerformClick();
            Assert.False(p.generarBoton.Enabled);
            DateTime limite = DateTime.Now.AddSeconds(30);
            while (!p.generarBoton.Enabled && DateTime.Now < limite)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(p.generarBoton.Enabled);
        }

        static string[] lista(Principal p)
        {
            return p.listaCircuitos.Items.Cast<string>().OrderBy(s => s, StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void generarListaLosCircuitosCerradosDelStock()
        {
            using (Principal p = abrir())
            {
                generarEjemplo(p, 40);
                Assert.Equal(new[] { "DFFFFDFFFF", "DffffDffff" }, lista(p));
                Assert.Equal("2 circuitos encontrados", p.estado.Text);
            }
        }

        [Fact]
        public void laDificultadMaximaAdmiteElCierreJustoEnElLimite()
        {
            // DFFFFDFFFF closes at difficulty 28: eight R1 add 4 each and the R40 takes 4 off.
            foreach (int dificultad in new[] { 28, 27 })
            {
                using (Principal p = abrir())
                {
                    int[] stock = new int[Pista.cantidadDePistasDiferentes];
                    stock[3] = 1;
                    stock[5] = 8;
                    Circuito c = new Circuito(400, 200, 1, new Area[] { new Area(0, 0, 400, 200, 100, 50) }, 1);
                    new Generador(stock, c, p, dificultad, true, false).empezar();
                    Assert.Equal(dificultad == 28 ? 2 : 0, p.circuitos.Count);
                }
            }
        }

        [Fact]
        public void elCircuitoElegidoSeDibujaEnElTablero()
        {
            using (Principal p = abrir())
            {
                generarEjemplo(p, 40);
                p.listaCircuitos.SelectedIndex = p.listaCircuitos.Items.IndexOf("DFFFFDFFFF");
                Circuito c = p.circuitoDibujado;
                Assert.Equal("DFFFFDFFFF", c.toString());

                Bitmap imagen = new Bitmap(p.tablero.Width, p.tablero.Height);
                p.tablero.DrawToBitmap(imagen, new Rectangle(0, 0, imagen.Width, imagen.Height));
                double escala = Math.Min(p.tablero.ClientSize.Width / 400.0, p.tablero.ClientSize.Height / 200.0);
                Func<int, int, bool> carril = (x, y) => imagen.GetPixel(x, y).ToArgb() == Color.Blue.ToArgb();
                foreach (Trozo t in c.pistas)
                {
                    foreach (PointF esquina in new[] { new PointF((float)t.p3x, (float)t.p3y), new PointF((float)t.p4x, (float)t.p4y) })
                    {
                        int x = (int)Math.Round(esquina.X * escala), y = (int)Math.Round(esquina.Y * escala);
                        bool hay = false;
                        for (int i = -2; i <= 2; i++)
                        {
                            for (int j = -2; j <= 2; j++)
                            {
                                hay |= carril(x + i, y + j);
                            }
                        }
                        Assert.True(hay, "sin carril en " + esquina);
                    }
                }
                // The oval spans x 76..164, y 50..98: nothing of it right of x = 200 or below y = 120.
                for (int x = 0; x < imagen.Width; x++)
                {
                    for (int y = 0; y < imagen.Height; y++)
                    {
                        if (x > 200 * escala || y > 120 * escala)
                        {
                            Assert.False(carril(x, y), "carril en " + x + "," + y);
                        }
                    }
                }
            }
        }

        [Fact]
        public void simplificarDejaUnCircuitoPorTrazadoCerrado()
        {
            using (Principal p = abrir())
            {
                new Circuito(400, 200, 1, new Area[] { new Area(0, 0, 400, 200, 100, 50) }, 1);
                p.circuitos = new List<Circuito>
                {
                    new Circuito("DFFFFDFFFF", true),
                    new Circuito("DFFFFCCFFFF", true),
                    new Circuito("DFFFF", true),
                };
                p.simplificarBoton.PerformClick();
                Assert.Equal(new[] { "DFFFFDFFFF" }, lista(p));
                Assert.Equal("DFFFFDFFFF", p.circuitos.Single().toString());
            }
        }

        [Fact]
        public void guardarYCargarDevuelvenLaCompeticion()
        {
            string archivo = Path.GetTempFileName();
            string areas;
            using (Principal p = abrir())
            {
                p.anchoCampo.Value = 500;
                p.altoCampo.Value = 250;
                p.errorCampo.Value = 2;
                generarEjemplo(p, 40);
                areas = p.areasTexto.Text;
                p.guardar(archivo);
            }
            Assert.Contains("<string>DffffDffff</string>", File.ReadAllText(archivo));

            using (Principal p = abrir())
            {
                p.cargar(archivo);
                Assert.Equal(new[] { "DFFFFDFFFF", "DffffDffff" }, lista(p));
                Assert.Equal(new[] { 0, 0, 0, 1, 0, 8, 0, 0, 0, 0, 0 }, p.leerStock());
                Assert.Equal(40, p.dificultadCampo.Value);
                Assert.Equal(2, p.errorCampo.Value);
                Assert.Equal(500, p.anchoCampo.Value);
                Assert.Equal(250, p.altoCampo.Value);
                Assert.True(p.sinPuentesCasilla.Checked);
                Assert.Equal(areas, p.areasTexto.Text);
                Assert.True(p.circuitos.All(c => c.circuitoCerrado));
            }
            File.Delete(archivo);
        }

        [Fact]
        public void cargarUnArchivoRotoAvisaYNoCambiaNada()
        {
            string archivo = Path.GetTempFileName();
            File.WriteAllText(archivo, "<otraCosa/>");
            using (Principal p = abrir())
            {
                p.cantidades[3].Value = 1;
                string aviso = null;
                System.Windows.Forms.Timer reloj = new System.Windows.Forms.Timer { Interval = 100 };
                reloj.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != p).ToList())
                    {
                        aviso = f.Text;
                        f.Close();
                    }
                };
                reloj.Start();
                p.cargar(archivo);
                reloj.Stop();
                Assert.Equal(p.Text, aviso);
                Assert.Equal(1, p.cantidades[3].Value);
                Assert.Empty(p.listaCircuitos.Items);
            }
            File.Delete(archivo);
        }
    }
}

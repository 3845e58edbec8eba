/*
 * Each test runs the ConsultaSAT form against a local PortalSAT listener on port 18085 and checks
 * the results log the form writes. The constructor starts the listener and resets the static
 * Program.options for the test. Consultar then runs one query and reads the results back from the
 * log in a fresh temp folder. Dispose stops the listener and deletes that folder. The counts
 * asserted here depend on which CFDI and acuse files sit in the datos folder next to the test
 * binaries.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using ConsultaSAT;
using PortalSAT;
using Xunit;

public class ConsultaTests : IDisposable
{
     const int Puerto = 18085;
     /// <summary>
     /// xUnit builds a new instance for each test, so each test gets its own listener on the same
     /// port. Its CIEC must equal options.ciec for the login to succeed.
     /// </summary>
     Portal portal = new Portal(Puerto, "CLAVE123", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "datos"));
     string ruta = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

     public ConsultaTests()
     {
          portal.Iniciar();
          // Program.options is static and shared by every Form1, so the tests that change ciec,
          // type or rango rely on this reset. maxvueltas = 3 is the retry count that the
          // rejected-access test expects to see used up.
          Program.options = new Options { emisor = "AAA010101AAA", ciec = "CLAVE123", path = ruta, type = "R",
               mes = 11, anio = 2014, outFile = "ConsultaSAT.log", maxvueltas = 3, opacity = 1.0 };
     }

     public void Dispose()
     {
          portal.Detener();
          Directory.Delete(ruta, true);
     }

     ConsultaSATResultados Consultar()
     {
          using (Form1 forma = new Form1())
          {
               forma.portal = "http://127.0.0.1:" + Puerto + "/";
               forma.Consultar();
          }
          // The log path is ruta joined with outFile, so changing outFile above means changing
          // this file name too.
          return ConsultaSATResultados.LoadFromFile(Path.Combine(ruta, "ConsultaSAT.log"));
     }

     [Fact]
     public void Descarga_los_xml_y_acuses_del_mes()
     {
          ConsultaSATResultados r = Consultar();
          Assert.Equal("Completo", r.Status);
          Assert.Equal(1, r.Vueltas);
          Assert.Equal(2, r.RegistrosEncontrados);
          // Only one acuse is expected, because the portal serves an acuse, and marks a document
          // Cancelado, only when datos/acuses/<UUID>.xml exists.
          Assert.Equal(new[] { 2, 0, 0, 1, 0, 0 }, new[] { r.XmlEncontrados, r.XmlExistentes, r.XmlFaltantes, r.AcusesEncontrados, r.AcusesExistentes, r.AcusesFaltantes });
          Assert.Equal("Cancelado", r.documentos.Single(d => d.UUID == "5D1A0B6E-0002-4C2B-9E11-0A0000000002").Estado);
          Assert.True(File.Exists(Path.Combine(ruta, "5D1A0B6E-0001-4C2B-9E11-0A0000000001.xml")));
          Assert.True(File.Exists(Path.Combine(ruta, "5D1A0B6E-0002-4C2B-9E11-0A0000000002.xml")));
          Assert.Contains("<EstatusUUID>201", File.ReadAllText(Path.Combine(ruta, "5D1A0B6E-0002-4C2B-9E11-0A0000000002_acuse.xml")));
          Encoding latin1 = Encoding.GetEncoding("ISO-8859-1");
          r.SaveToFile(Path.Combine(ruta, "latin1.log"), latin1);
          Assert.Equal(2014, ConsultaSATResultados.LoadFromFile(Path.Combine(ruta, "latin1.log"), latin1).Año);
     }

     [Fact]
     public void Un_documento_ya_guardado_cuenta_como_existente_y_no_se_vuelve_a_descargar()
     {
          Directory.CreateDirectory(ruta);
          string archivo = Path.Combine(ruta, "5D1A0B6E-0001-4C2B-9E11-0A0000000001.xml");
          // The "previo" content is checked after the query, which proves an existing file is
          // counted but not downloaded again.
          File.WriteAllText(archivo, "previo");
          ConsultaSATResultados r = Consultar();
          Assert.Equal(new[] { 2, 1, 0 }, new[] { r.XmlEncontrados, r.XmlExistentes, r.XmlFaltantes });
          Assert.Equal("previo", File.ReadAllText(archivo));
     }

     [Fact]
     public void Un_acceso_rechazado_o_un_portal_inalcanzable_agota_las_vueltas_y_guarda_el_error()
     {
          Program.options.ciec = "OTRA";
          ConsultaSATResultados r = Consultar();
          Assert.Equal(3, r.Vueltas);
          Assert.StartsWith("Error", r.Status);
          Assert.Equal(0, r.RegistrosEncontrados);
          // Once the listener is closed, the second run fails at the connection instead of getting
          // a 403, which covers the unreachable-portal path.
          portal.Detener();
          Program.options.ciec = "CLAVE123";
          r = Consultar();
          Assert.Equal(3, r.Vueltas);
          Assert.StartsWith("Error", r.Status);
     }

     [Fact]
     public void Recibidos_emitidos_y_rango_listan_sus_propios_documentos()
     {
          Program.options.type = "E";
          Assert.Equal(new[] { "5D1A0B6E-0003-4C2B-9E11-0A0000000003" }, Consultar().documentos.Select(d => d.UUID));
          Program.options.type = "R";
          Program.options.rango = true;
          Program.options.fecha_incial = "2014-12-01T00:00:00";
          Program.options.fecha_final = "2014-12-02T23:59:59";
          // The portal keeps dates between inicio and fin, both ends included, and filters by
          // receptor when type is R.
          Assert.Equal(new[] { "5D1A0B6E-0004-4C2B-9E11-0A0000000004" }, Consultar().documentos.Select(d => d.UUID));
     }
}

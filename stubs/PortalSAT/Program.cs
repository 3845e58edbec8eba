// Stand-in del portal de facturas del SAT: no es el portal real, solo sirve para probar ConsultaSAT aqui.
// Uso: PortalSAT.exe <ciec> [puerto]. Lee los CFDI de datos/ y los acuses de cancelacion de datos/acuses/<UUID>.xml.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml;

namespace PortalSAT
{
     public class Portal
     {
          HttpListener listener = new HttpListener();
          Dictionary<string, string> sesiones = new Dictionary<string, string>();
          string ciec;
          string datos;

          public Portal(int puerto, string ciec, string datos)
          {
               this.ciec = ciec;
               this.datos = datos;
               // This portal uses plain HTTP on the loopback address, while the real SAT portal is
               // only served over HTTPS.
               listener.Prefixes.Add(String.Format("http://127.0.0.1:{0}/", puerto));
          }

          static void Main(string[] args)
          {
               int puerto = args.Length > 1 ? int.Parse(args[1]) : 8085;
               new Portal(puerto, args[0], Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "datos")).Iniciar();
               Console.WriteLine("PortalSAT (stand-in) en http://127.0.0.1:{0}/", puerto);
               Thread.Sleep(Timeout.Infinite);
          }

          public void Iniciar()
          {
               listener.Start();
               new Thread(Atender) { IsBackground = true }.Start();
          }

          public void Detener()
          {
               listener.Close();
          }

          void Atender()
          {
               while (listener.IsListening)
               {
                    HttpListenerContext contexto;
                    try { contexto = listener.GetContext(); }
                    catch (Exception) { return; }
                    int codigo = 200;
                    byte[] respuesta;
                    try { respuesta = Responder(contexto.Request, ref codigo); }
                    catch (Exception ex) { codigo = 500; respuesta = Encoding.UTF8.GetBytes(ex.Message); }
                    contexto.Response.StatusCode = codigo;
                    contexto.Response.OutputStream.Write(respuesta, 0, respuesta.Length);
                    contexto.Response.Close();
               }
          }

          byte[] Responder(HttpListenerRequest peticion, ref int codigo)
          {
               string rfc;
               if (peticion.Url.AbsolutePath == "/login")
               {
                    var forma = HttpUtility.ParseQueryString(new StreamReader(peticion.InputStream).ReadToEnd());
                    if (forma["ciec"] != ciec || String.IsNullOrEmpty(forma["rfc"]))
                         return Error(403, "RFC o CIEC incorrectos", ref codigo);
                    string sesion = Guid.NewGuid().ToString("N");
                    sesiones[sesion] = forma["rfc"];
                    return Encoding.UTF8.GetBytes(sesion);
               }
               if (peticion.QueryString["sesion"] == null || !sesiones.TryGetValue(peticion.QueryString["sesion"], out rfc))
                    return Error(403, "Sesion no valida", ref codigo);

               string uuid = peticion.QueryString["uuid"];
               StringBuilder lista = new StringBuilder();
               foreach (string archivo in Directory.GetFiles(datos, "*.xml"))
               {
                    XmlDocument cfdi = new XmlDocument();
                    cfdi.Load(archivo);
                    string emisor = Valor(cfdi, "Emisor", "rfc"), receptor = Valor(cfdi, "Receptor", "rfc");
                    string folio = Valor(cfdi, "TimbreFiscalDigital", "UUID");
                    string acuse = Path.Combine(Path.Combine(datos, "acuses"), folio + ".xml");
                    if (rfc != emisor && rfc != receptor)
                         continue;
                    if (peticion.Url.AbsolutePath == "/xml" && folio == uuid)
                         return File.ReadAllBytes(archivo);
                    if (peticion.Url.AbsolutePath == "/acuse" && folio == uuid && File.Exists(acuse))
                         return File.ReadAllBytes(acuse);
                    if (peticion.Url.AbsolutePath != "/lista")
                         continue;
                    DateTime fecha = DateTime.Parse(Valor(cfdi, "Comprobante", "fecha"), CultureInfo.InvariantCulture);
                    bool recibido = peticion.QueryString["tipo"] == "R";
                    if ((recibido ? receptor : emisor) == rfc
                         && fecha >= DateTime.Parse(peticion.QueryString["inicio"], CultureInfo.InvariantCulture)
                         && fecha <= DateTime.Parse(peticion.QueryString["fin"], CultureInfo.InvariantCulture))
                    {
                         lista.AppendLine(String.Join("|", folio, emisor, receptor, fecha.ToString("s"),
                              Valor(cfdi, "Comprobante", "total"), File.Exists(acuse) ? "Cancelado" : "Vigente"));
                    }
               }
               if (peticion.Url.AbsolutePath != "/lista")
                    return Error(404, "No encontrado", ref codigo);
               return Encoding.UTF8.GetBytes(lista.ToString());
          }

          static byte[] Error(int codigo, string mensaje, ref int resultado)
          {
               resultado = codigo;
               return Encoding.UTF8.GetBytes(mensaje);
          }

          static string Valor(XmlDocument cfdi, string elemento, string atributo)
          {
               XmlNode nodo = cfdi.SelectSingleNode(String.Format("//*[local-name()='{0}']/@{1}", elemento, atributo));
               return nodo == null ? "" : nodo.Value;
          }
     }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Xml=System.Xml.Serialization;
using System.Xml.Serialization;
using System.IO;
using System.Net;
using System.Globalization;
using System.Collections.Specialized;
using CommandLine;
using CommandLine.Text;

namespace ConsultaSAT
{
     [Serializable]
     [XmlRoot(Namespace = "", IsNullable = false)]
     [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.34230")]
     [System.ComponentModel.DesignerCategory("code")]
     [XmlType(AnonymousType = true)]
     public class ConsultaSATResultados : INotifyPropertyChanged 
     {
          public ConsultaSATResultados()
          {
               documentosField = new List<ConsultaSATResultadosDocumentos>();
               fechaField = System.DateTime.Parse("2014-11-04T00:00:00");
               this.mesField = 0;
               this.añoField = 0;
               this.registrosEncontradosField = 0;
               this.xmlEncontradosField = 0;
               this.xmlExistentesField = 0;
               this.xmlFaltantesField = 0;
               this.acusesEncontradosField = 0;
               this.acusesExistentesField = 0;
               this.acusesFaltantesField = 0;
               this.vueltasField = 0;
               this.ultimaDescargaField = System.DateTime.Parse("2014-11-03T00:00:00");
          }

          #region XmlSerializer members
          private static XmlSerializer serializer;
          private static XmlSerializer Serializer
          {
               get
               {
                    if (serializer == null)
                         serializer = new XmlSerializer(typeof(ConsultaSATResultados));
                    return serializer;
               }
          }
          #endregion

          #region Serialize/Deserialize
          /// <summary>
          /// Serializes current object to a XML string using the given encoding
          /// </summary>
          /// <param name="encoding">Encoding</param>
          /// <returns>XML string</returns>
          public virtual string Serialize(Encoding encoding)
          {
               StreamReader streamReader = null;
               MemoryStream memoryStream = null;
               try
               {
                    memoryStream = new MemoryStream();
                    XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
                    xmlWriterSettings.Encoding = encoding;
                    XmlWriter xmlWriter = XmlWriter.Create(memoryStream, xmlWriterSettings);
                    Serializer.Serialize(xmlWriter, this);
                    memoryStream.Seek(0, SeekOrigin.Begin);
                    streamReader = new StreamReader(memoryStream, encoding);
                    return streamReader.ReadToEnd();
               }
               finally
               {
                    if (streamReader != null) streamReader.Dispose();
                    if (memoryStream != null) memoryStream.Dispose();
               }
          }

          /// <summary>
          /// Serializes current object to a XML string encoded as UTF-8
          /// </summary>
          /// <returns>XML string</returns>
          public virtual string Serialize()
          {
               return Serialize(Encoding.UTF8);
          }

          public static bool Deserialize(string xml, out ConsultaSATResultados obj, out System.Exception exception)
          {
               exception = null;
               obj = null;
               try
               {
                    obj = Deserialize(xml);
                    return true;
               }
               catch (Exception ex)
               {
                    exception = ex;
                    return false;
               }
          }

          public static bool Deserialize(string xml, out ConsultaSATResultados obj)
          {
               System.Exception exception = null;
               return Deserialize(xml, out obj, out exception);
          }

          public static ConsultaSATResultados Deserialize(string xml)
          {
               StringReader stringReader = null;
               try
               {
                    stringReader = new StringReader(xml);
                    return ((ConsultaSATResultados)(Serializer.Deserialize(XmlReader.Create(stringReader))));
               }
               finally
               {
                    if (stringReader != null) stringReader.Dispose();
               }
          }
          #endregion

          #region SaveToFile
          /// <summary>
          /// Saves current object to a file as XML using the given encoding
          /// </summary>
          /// <param name="fileName">File path</param>
          /// <param name="encoding">Encoding</param>
          /// <param name="exception">Output Exception</param>
          /// <returns>True if success</returns>
          public virtual bool SaveToFile(string fileName, Encoding encoding, out System.Exception exception)
          {
               exception = null;
               try
               {
                    SaveToFile(fileName, encoding);
                    return true;
               }
               catch (Exception ex)
               {
                    exception = ex;
                    return false;
               }
          }

          public virtual bool SaveToFile(string fileName, out System.Exception exception)
          {
               return SaveToFile(fileName, Encoding.UTF8, out exception);
          }

          public virtual void SaveToFile(string fileName)
          {
               SaveToFile(fileName, Encoding.UTF8);
          }
          public virtual void SaveToFile(string fileName, Encoding encoding)
          {
               StreamWriter streamWriter = null;
               try
               {
                    string xmlString = Serialize(encoding);
                    streamWriter = new StreamWriter(fileName, false, encoding);
                    streamWriter.WriteLine(xmlString);
                    streamWriter.Close();
               }
               finally
               {
                    if (streamWriter != null) streamWriter.Dispose();
               }
          }
          #endregion

          #region LoadFromFile
          /// <summary>
          /// Creates a new object from XML file Encoding as UTF-8, deserializing it
          /// </summary>
          /// <param name="fileName">XML File path</param>
          /// <param name="encoding">Encoding</param>
          /// <param name="exception">Exception used if failed (use null to ignore)</param>
          /// <param name="obj">Output object</param>
          /// <returns>True if success</returns>
          public static bool LoadFromFile(string fileName, Encoding encoding, out ConsultaSATResultados obj, out System.Exception exception)
          {
               exception = null;
               obj = null;
               try
               {
                    obj = LoadFromFile(fileName, encoding);
                    return true;
               }
               catch (Exception ex)
               {
                    exception = ex;
                    return false;
               }
          }

          public static bool LoadFromFile(string fileName, out ConsultaSATResultados obj, out System.Exception exception)
          {
               return LoadFromFile(fileName, Encoding.UTF8, out obj, out exception);
          }

          public static bool LoadFromFile(string fileName, out ConsultaSATResultados obj)
          {
               System.Exception exception = null;
               return LoadFromFile(fileName, out obj, out exception);
          }

          public static ConsultaSATResultados LoadFromFile(string fileName)
          {
               return LoadFromFile(fileName, Encoding.UTF8);
          }

          public static ConsultaSATResultados LoadFromFile(string fileName, Encoding encoding)
          {
               FileStream file = null;
               StreamReader sr = null;
               try
               {
                    file = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                    sr = new StreamReader(file, encoding);
                    string xmlString = sr.ReadToEnd();
                    sr.Close();
                    file.Close();

                    return ConsultaSATResultados.Deserialize(xmlString);
               }
               finally
               {
                    if (file != null) file.Dispose();
                    if (sr != null) sr.Dispose();
               }
          }
          #endregion

          #region Properties


          [Xml.XmlElementAttribute("documentos")]
          public List<ConsultaSATResultadosDocumentos> documentos
          {
               get
               {
                    return this.documentosField;
               }
               set
               {
                    if ((this.documentosField != null))
                    {
                         if ((this.documentosField.Equals(value) != true))
                         {
                              this.documentosField = value;
                              this.OnPropertyChanged("documentos");
                         }
                    }
                    else
                    {
                         this.documentosField = value;
                         this.OnPropertyChanged("documentos");
                    }
               }
          }

          [System.ComponentModel.DefaultValueAttribute(typeof(System.DateTime), "2014-11-04T00:00:00")]
          [Xml.XmlAttributeAttribute()]
          public System.DateTime Fecha
          {
               get
               {
                    return this.fechaField;
               }
               set
               {
                    if ((this.fechaField.Equals(value) != true))
                    {
                         this.fechaField = value;
                         this.OnPropertyChanged("Fecha");
                    }
               }
          }

          [Xml.XmlAttributeAttribute()]
          public string Constribuyente
          {
               get
               {
                    return this.constribuyenteField;
               }
               set
               {
                    if ((this.constribuyenteField != null))
                    {
                         if ((this.constribuyenteField.Equals(value) != true))
                         {
                              this.constribuyenteField = value;
                              this.OnPropertyChanged("Constribuyente");
                         }
                    }
                    else
                    {
                         this.constribuyenteField = value;
                         this.OnPropertyChanged("Constribuyente");
                    }
               }
          }

          [Xml.XmlAttributeAttribute()]
          public string TipoConsulta
          {
               get
               {
                    return this.tipoConsultaField;
               }
               set
               {
                    if ((this.tipoConsultaField != null))
                    {
                         if ((this.tipoConsultaField.Equals(value) != true))
                         {
                              this.tipoConsultaField = value;
                              this.OnPropertyChanged("TipoConsulta");
                         }
                    }
                    else
                    {
                         this.tipoConsultaField = value;
                         this.OnPropertyChanged("TipoConsulta");
                    }
               }
          }

          [System.ComponentModel.DefaultValueAttribute(0)]
          [Xml.XmlAttributeAttribute()]
          public int Mes
          {
               get
               {
                    return this.mesField;
               }
               set
               {
                    if ((this.mesField.Equals(value) != true))
                    {
                         this.mesField = value;
                         this.OnPropertyChanged("Mes");
                    }
               }
          }

          [System.ComponentModel.DefaultValueAttribute(0)]
          [Xml.XmlAttributeAttribute()]
          public int Año
          {
               get
               {
                    return this.añoField;
               }
               set
               {
                    if ((this.añoField.Equals(value) != true))
                    {
                         this.añoField = value;
                         this.OnPropertyChanged("Año");
                    }
               }
          }

          [System.ComponentModel.DefaultValueAttribute(0)]
          [Xml.XmlAttributeAttribute()]
          public int RegistrosEncontrados
          {
               get
               {
                    return this.registrosEncontradosField;
               }
               set
               {
                    if ((this.registrosEncontradosField.Equals(value) != true))
                    {
                         this.registrosEncontradosField = value;
                         this.OnPropertyChanged("RegistrosEncontrados");
                    }
               }
          }

          [System.ComponentModel.DefaultValueAttribute(0)]
          [Xml.XmlAttributeAttribute()]
          public int XmlEncontrados
          {
               get
               {
                    return this.xmlEncontradosField;
               }
               set
               {
                    if ((this.xmlEncontradosField.Equals(value) != true))
                    {
                         this.xmlEncontradosField = value;
                         this.OnPropertyChanged("XmlEncontrados");
                    }
               }
          }

          [System.ComponentModel.DefaultValueAttribute(0)]
          [Xml.XmlAttributeAttribute()]
          public int XmlExistentes
          {
               get
               {
                    return this.xmlExistentesField;
               }
               set
               {
                    if ((this.xmlExistentesField.Equals(value) != true))
                    {
                         this.xmlExistentesField = value;
                         this.OnPropertyChanged("XmlExistentes");
                    }
               }
          }

          [System.ComponentModel.DefaultValueAttribute(0)]
          [Xml.XmlAttributeAttribute()]
          public int XmlFaltantes
          {
               get
               {
                    return this.xmlFaltantesField;
               }
               set
               {
                    if ((this.xmlFaltantesField.Equals(value) != true))
                    {
                         this.xmlFaltantesField = value;
                         this.OnPropertyChanged("XmlFaltantes");
                    }
               }
          }

          [System.ComponentModel.DefaultValueAttribute(0)]
          [Xml.XmlAttributeAttribute()]
          public int AcusesEncontrados
          {
               get
               {
                    return this.acusesEncontradosField;
               }
               set
               {
                    if ((this.acusesEncontradosField.Equals(value) != true))
                    {
                         this.acusesEncontradosField = value;
                         this.OnPropertyChanged("AcusesEncontrados");
                    }
               }
          }

          [System.ComponentModel.DefaultValueAttribute(0)]
          [Xml.XmlAttributeAttribute()]
          public int AcusesExistentes
          {
               get
               {
                    return this.acusesExistentesField;
               }
               set
               {
                    if ((this.acusesExistentesField.Equals(value) != true))
                    {
                         this.acusesExistentesField = value;
                         this.OnPropertyChanged("AcusesExistentes");
                    }
               }
          }

          [System.ComponentModel.DefaultValueAttribute(0)]
          [Xml.XmlAttributeAttribute()]
          public int AcusesFaltantes
          {
               get
               {
                    return this.acusesFaltantesField;
               }
               set
               {
                    if ((this.acusesFaltantesField.Equals(value) != true))
                    {
                         this.acusesFaltantesField = value;
                         this.OnPropertyChanged("AcusesFaltantes");
                    }
               }
          }

          [Xml.XmlAttributeAttribute()]
          public string Status
          {
               get
               {
                    return this.statusField;
               }
               set
               {
                    if ((this.statusField != null))
                    {
                         if ((this.statusField.Equals(value) != true))
                         {
                              this.statusField = value;
                              this.OnPropertyChanged("Status");
                         }
                    }
                    else
                    {
                         this.statusField = value;
                         this.OnPropertyChanged("Status");
                    }
               }
          }

          [System.ComponentModel.DefaultValueAttribute(0)]
          [Xml.XmlAttributeAttribute()]
          public int Vueltas
          {
               get
               {
                    return this.vueltasField;
               }
               set
               {
                    if ((this.vueltasField.Equals(value) != true))
                    {
                         this.vueltasField = value;
                         this.OnPropertyChanged("Vueltas");
                    }
               }
          }

          
          [System.ComponentModel.DefaultValueAttribute(typeof(System.DateTime), "2014-11-03T00:00:00")]
          [Xml.XmlAttributeAttribute()]
          public System.DateTime ultimaDescarga
          {
               get
               {
                    return this.ultimaDescargaField;
               }
               set
               {
                    if ((this.ultimaDescargaField.Equals(value) != true))
                    {
                         this.ultimaDescargaField = value;
                         this.OnPropertyChanged("ultimaDescarga");
                    }
               }
          }
          #endregion

          #region INotifyPropertyChanged members
          public event PropertyChangedEventHandler PropertyChanged;
          #endregion

          #region INotifyPropertyChanged Members
          public virtual void OnPropertyChanged(string propertyName)
          {
               if (PropertyChanged != null)
               {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
               }
          }
          #endregion

          #region Private fields
          private System.Collections.Generic.List<ConsultaSATResultadosDocumentos> documentosField;
          private System.DateTime fechaField;
          private string constribuyenteField;
          private string tipoConsultaField;
          private int mesField;
          private int añoField;
          private int registrosEncontradosField;
          private int xmlEncontradosField;
          private int xmlExistentesField;
          private int xmlFaltantesField;
          private int acusesEncontradosField;
          private int acusesExistentesField;
          private int acusesFaltantesField;
          private string statusField;
          private int vueltasField;
          private System.DateTime ultimaDescargaField;
          #endregion     
     }

     [Serializable]
     [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.34230")]
     [System.ComponentModel.DesignerCategory("code")]
     [XmlType(AnonymousType = true)]
     public class ConsultaSATResultadosDocumentos : INotifyPropertyChanged
     {
          #region Properties

          [Xml.XmlAttributeAttribute()]
          public string UUID
          {
               get
               {
                    return this.uUIDField;
               }
               set
               {
                    if ((this.uUIDField != null))
                    {
                         if ((this.uUIDField.Equals(value) != true))
                         {
                              this.uUIDField = value;
                              this.OnPropertyChanged("UUID");
                         }
                    }
                    else
                    {
                         this.uUIDField = value;
                         this.OnPropertyChanged("UUID");
                    }
               }
          }

          [Xml.XmlAttributeAttribute()]
          public string RfcEmisor
          {
               get
               {
                    return this.rfcEmisorField;
               }
               set
               {
                    if ((this.rfcEmisorField != null))
                    {
                         if ((this.rfcEmisorField.Equals(value) != true))
                         {
                              this.rfcEmisorField = value;
                              this.OnPropertyChanged("RfcEmisor");
                         }
                    }
                    else
                    {
                         this.rfcEmisorField = value;
                         this.OnPropertyChanged("RfcEmisor");
                    }
               }
          }

          [Xml.XmlAttributeAttribute()]
          public string RfcReceptor
          {
               get
               {
                    return this.rfcReceptorField;
               }
               set
               {
                    if ((this.rfcReceptorField != null))
                    {
                         if ((this.rfcReceptorField.Equals(value) != true))
                         {
                              this.rfcReceptorField = value;
                              this.OnPropertyChanged("RfcReceptor");
                         }
                    }
                    else
                    {
                         this.rfcReceptorField = value;
                         this.OnPropertyChanged("RfcReceptor");
                    }
               }
          }

          [Xml.XmlAttributeAttribute()]
          public System.DateTime Fecha
          {
               get
               {
                    return this.fechaField;
               }
               set
               {
                    if ((this.fechaField.Equals(value) != true))
                    {
                         this.fechaField = value;
                         this.OnPropertyChanged("Fecha");
                    }
               }
          }

          [Xml.XmlAttributeAttribute()]
          public decimal Total
          {
               get
               {
                    return this.totalField;
               }
               set
               {
                    if ((this.totalField.Equals(value) != true))
                    {
                         this.totalField = value;
                         this.OnPropertyChanged("Total");
                    }
               }
          }

          [Xml.XmlAttributeAttribute()]
          public string Estado
          {
               get
               {
                    return this.estadoField;
               }
               set
               {
                    if ((this.estadoField != null))
                    {
                         if ((this.estadoField.Equals(value) != true))
                         {
                              this.estadoField = value;
                              this.OnPropertyChanged("Estado");
                         }
                    }
                    else
                    {
                         this.estadoField = value;
                         this.OnPropertyChanged("Estado");
                    }
               }
          }
          #endregion

          #region INotifyPropertyChanged members
          public event PropertyChangedEventHandler PropertyChanged;

          public virtual void OnPropertyChanged(string propertyName)
          {
               if (PropertyChanged != null)
               {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
               }
          }
          #endregion

          #region Private fields
          private string uUIDField;
          private string rfcEmisorField;
          private string rfcReceptorField;
          private System.DateTime fechaField;
          private decimal totalField;
          private string estadoField;
          #endregion
     }

     public partial class Form1 : Form
     {
          // Direccion del portal de facturas, tomada de appSettings
          public string portal = System.Configuration.ConfigurationManager.AppSettings["portal"];

          public Form1()
          {
               InitializeComponent();
               Options o = Program.options;
               this.Opacity = o.opacity;
               txtEmisor.Text = o.emisor;
               txtCiec.Text = o.ciec;
               cmbTipo.SelectedItem = o.type;
               numMes.Value = o.mes;
               numAnio.Value = o.anio;
               foreach (Control control in new Control[] { txtEmisor, txtCiec, cmbTipo, numMes, numAnio, btnConsultar })
                    control.Enabled = o.showForm;
          }

          protected override void OnShown(EventArgs e)
          {
               base.OnShown(e);
               if (!Program.options.showForm)
                    Ejecutar();
          }

          private void btnConsultar_Click(object sender, EventArgs e)
          {
               Program.options.emisor = txtEmisor.Text;
               Program.options.ciec = txtCiec.Text;
               Program.options.type = (string)cmbTipo.SelectedItem;
               Program.options.mes = (int)numMes.Value;
               Program.options.anio = (int)numAnio.Value;
               Ejecutar();
          }

          // Valida la licencia antes de consultar, y cierra al terminar salvo con noclose
          private void Ejecutar()
          {
               if (new Program.Obtener(Program.options.emisor).Vrfy())
                    Consultar();
               if (!Program.options.noclose)
                    Close();
          }

          // Consulta el portal por vueltas hasta que no falte nada o se llegue a maxvueltas, y guarda los resultados
          public ConsultaSATResultados Consultar()
          {
               Options o = Program.options;
               ConsultaSATResultados resultados = new ConsultaSATResultados();
               resultados.Fecha = DateTime.Now;
               resultados.Constribuyente = o.emisor;
               resultados.TipoConsulta = o.type;
               resultados.Mes = o.mes;
               resultados.Año = o.anio;
               DateTime inicio = o.rango ? DateTime.Parse(o.fecha_incial) : new DateTime(o.anio, o.mes, 1);
               DateTime fin = o.rango ? DateTime.Parse(o.fecha_final) : inicio.AddMonths(1).AddSeconds(-1);
               Directory.CreateDirectory(o.path);
               while (resultados.Vueltas < o.maxvueltas && resultados.Status != "Completo")
               {
                    resultados.Vueltas++;
                    try
                    {
                         WebClient cliente = new WebClient();
                         NameValueCollection credenciales = new NameValueCollection();
                         credenciales["rfc"] = o.emisor;
                         credenciales["ciec"] = o.ciec;
                         string sesion = Encoding.UTF8.GetString(cliente.UploadValues(portal + "login", credenciales));
                         string lista = cliente.DownloadString(String.Format("{0}lista?sesion={1}&tipo={2}&inicio={3:s}&fin={4:s}", portal, sesion, o.type, inicio, fin));
                         resultados.documentos = new List<ConsultaSATResultadosDocumentos>();
                         foreach (string linea in lista.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                         {
                              string[] campos = linea.Split('|');
                              ConsultaSATResultadosDocumentos documento = new ConsultaSATResultadosDocumentos();
                              documento.UUID = campos[0];
                              documento.RfcEmisor = campos[1];
                              documento.RfcReceptor = campos[2];
                              documento.Fecha = System.DateTime.Parse(campos[3], CultureInfo.InvariantCulture);
                              documento.Total = decimal.Parse(campos[4], CultureInfo.InvariantCulture);
                              documento.Estado = campos[5];
                              resultados.documentos.Add(documento);
                         }
                         List<ConsultaSATResultadosDocumentos> cancelados = resultados.documentos.Where(d => d.Estado == "Cancelado").ToList();
                         int faltantes;
                         resultados.RegistrosEncontrados = resultados.documentos.Count;
                         resultados.XmlEncontrados = resultados.documentos.Count;
                         resultados.XmlExistentes = Descargar(cliente, portal + "xml?sesion=" + sesion + "&uuid=", resultados.documentos, ".xml", resultados, out faltantes);
                         resultados.XmlFaltantes = faltantes;
                         resultados.AcusesEncontrados = cancelados.Count;
                         resultados.AcusesExistentes = Descargar(cliente, portal + "acuse?sesion=" + sesion + "&uuid=", cancelados, "_acuse.xml", resultados, out faltantes);
                         resultados.AcusesFaltantes = faltantes;
                         resultados.Status = (resultados.XmlFaltantes + resultados.AcusesFaltantes == 0) ? "Completo" : "Incompleto";
                    }
                    catch (WebException ex)
                    {
                         resultados.Status = "Error: " + ex.Message;
                    }
                    lblEstado.Text = String.Format("Vuelta {0}: {1}\r\nRegistros: {2}  XML faltantes: {3}  Acuses faltantes: {4}",
                         resultados.Vueltas, resultados.Status, resultados.RegistrosEncontrados, resultados.XmlFaltantes, resultados.AcusesFaltantes);
                    lblEstado.Refresh();
               }
               resultados.SaveToFile(Path.Combine(o.path, o.outFile));
               return resultados;
          }

          // Guarda en la ruta de salida los documentos que aun no estan; devuelve cuantos ya existian
          private int Descargar(WebClient cliente, string url, List<ConsultaSATResultadosDocumentos> documentos, string sufijo, ConsultaSATResultados resultados, out int faltantes)
          {
               int existentes = 0;
               faltantes = 0;
               foreach (ConsultaSATResultadosDocumentos documento in documentos)
               {
                    string archivo = Path.Combine(Program.options.path, documento.UUID + sufijo);
                    if (File.Exists(archivo))
                    {
                         existentes++;
                         continue;
                    }
                    try
                    {
                         File.WriteAllBytes(archivo, cliente.DownloadData(url + documento.UUID));
                         resultados.ultimaDescarga = DateTime.Now;
                    }
                    catch (WebException)
                    {
                         faltantes++;
                    }
               }
               return existentes;
          }
     }

     public class Options
     {
          [CommandLine.OptionAttribute('e', "emisor", Required = true, HelpText = "Introduce el rfc del emisor")]
          public string emisor { get; set; }

          [CommandLine.OptionAttribute('c', "ciec", Required = true, HelpText = "Introduce la clave ciec")]
          public string ciec{ get; set; }

          [CommandLine.OptionAttribute('p', "path", Default = @"c:\ConsultaSAT\", HelpText = "Ruta de salida")]
          public string path { get; set; }

          [CommandLine.OptionAttribute('t', "type", Default = "R", HelpText = "Introduce el tipo de consulta (R) Recibidos, (E) Emitidos")]
          public string type { get; set; }

          [CommandLine.OptionAttribute('i', "inicial", HelpText = @"Establece la fecha inicial a consultar formato AAAA-MM-DDTHH:MM:SS")]
          public string fecha_incial { get; set; }

          [CommandLine.OptionAttribute('f', "final", HelpText = @"Establece la fecha final a consultar formato AAAA-MM-DDTHH:MM:SS")]
          public string fecha_final { get; set; }

          [CommandLine.OptionAttribute('r', "rango", HelpText = @"Activa la consulta por rango de fechas, Es necesario usar las opciones -i -f")]
          public bool rango { get; set; }

          [CommandLine.OptionAttribute('m', "mes", HelpText = "Introduce el mes a consultar")]
          public int mes { get; set; }

          [CommandLine.OptionAttribute('a', "anio", HelpText = "Introduce el año a consultar")]
          public int anio { get; set; }

          [CommandLine.OptionAttribute('s', "showForm", HelpText = "Muestra el diagolo de captura de datos, y evita la ejecucion automatica de la consulta", Default = false)]
          public bool showForm { get; set; }

          [CommandLine.OptionAttribute('o', "outFile", HelpText = "Establece el nombre del fichero de resultados", Default = "ConsultaSAT.log")]
          public string outFile { get; set; }

          [CommandLine.OptionAttribute('x', "noclose", HelpText = "Evita el cierre automatico al terminar el proceso", Default = false)]
          public bool noclose { get; set; }

          [CommandLine.OptionAttribute("opacity", HelpText = "Establece la opacidad del formulario (0.00 - 1.00 (invisible - visible)", Default = 1.0)]
          public double opacity { get; set; }

          [CommandLine.OptionAttribute('v', "maxvueltas", HelpText = "numero maximo de vueltas de reintento", Default = 20)]
          public int maxvueltas{ get; set; }

          [CommandLine.OptionAttribute('l', "licencia", Required = true, HelpText = "Licencia del producto")]
          public string licencia { get; set; }

          public string GetUsage(ParserResult<Options> resultado)
          {
               return HelpText.AutoBuild(resultado,
                 (HelpText current) => HelpText.DefaultParsingErrorsHandler(resultado, current), e => e);
          }

          public static string UUID_SOFT = "00000000-0000-0000-0000-000000000000";
     }

     static class Program
     {
          public static Options options = new Options();
          /// <summary>
          /// The main entry point for the application.
          /// </summary>
          [STAThread]
          static void Main(string[] args)
          {
               Application.EnableVisualStyles();
               Application.SetCompatibleTextRenderingDefault(false);

               ParserResult<Options> resultado = new Parser().ParseArguments(() => options, args);
               if (resultado.Tag == ParserResultType.Parsed)
               {
                    if (options.rango)
                    {
                         try
                         {
                              System.DateTime start = System.DateTime.Parse(options.fecha_incial);
                              System.DateTime end = System.DateTime.Parse(options.fecha_final);
                              if ((start.Year < 2011) || (end.Year > 2016))
                              {
                                   System.Windows.Forms.MessageBox.Show("La consulta de informacion esta fuera de rango");
                                   return;
                              }
                              if (start.Year != end.Year)
                              {
                                   System.Windows.Forms.MessageBox.Show("Las consultas solo pueden ser del mismo año");
                                   return;
                              }
                              if (options.type == "R")
                              {
                                   if (start.ToString("yyyy-MM-dd") != end.ToString("yyyy-MM-dd"))
                                   {
                                        System.Windows.Forms.MessageBox.Show("La consulta de documentos recibidos solo puede ser del mismo dia\r\n modifique la fecha de consulta");
                                        return;
                                   }
                              }
                              else
                              {
                                   if (start > end)
                                   {
                                        System.Windows.Forms.MessageBox.Show("La fecha inicial no puede ser posterior a la fecha final");
                                        return;
                                   }
                              }
                              options.anio = start.Year;
                              options.mes = start.Month;
                         }
                         catch (System.SystemException)
                         {
                              System.Windows.Forms.MessageBox.Show("Error en los parametros de rango de fechas", "imposible continuar");
                              return;
                         }
                    }
                    Application.Run(new Form1());
               }
               else
               {
                    System.Windows.Forms.MessageBox.Show(options.GetUsage(resultado));
               }
          }

          public class Obtener
          {
               // Funcion que desencripta el resultado de la licencia ingresada.
               private string descifrar(string cadena)
               {
                    //se otienen la bytes de la licencia
                    byte[] llave;
                    byte[] buff = Convert.FromBase64String(cadena);

                    //Se calculan los valores md5
                    System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                    llave = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(m_llave + Options.UUID_SOFT + "|SALT_PLACEHOLDER"));
                    md5.Clear();

                    //algoritmo de encriptacion
                    System.Security.Cryptography.TripleDESCryptoServiceProvider tdes = new System.Security.Cryptography.TripleDESCryptoServiceProvider();

                    //se establece la llave
                    tdes.Key = llave;

                    //Se establece el formato de salida
                    tdes.Mode = System.Security.Cryptography.CipherMode.ECB;
                    tdes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
                    System.Security.Cryptography.ICryptoTransform transf = tdes.CreateDecryptor();

                    //se aplica la transformacion a la palabra de acceso
                    byte[] res = transf.TransformFinalBlock(buff, 0, buff.Length);
                    tdes.Clear();

                    //se transforma a texto plano
                    string result = System.Text.Encoding.UTF8.GetString(res);
                    return result;
               }

               public Obtener(string ll)
               {
                    m_llave = ll;
               }

               // valida la licencia introducida
               public bool Vrfy()
               {
                    bool res = false;
                    try
                    {
                         //Se obtiene la licencia
                         string licencia = descifrar(Program.options.licencia);
                         string[] valores = licencia.Split('|');
                         if ((valores.Length == 2) || (valores.Length == 3)) //[RFC,AÑOS]
                         {
                              if (valores[0] == Program.options.emisor)
                              {
                                   //Verifica si tiene permiso de consultar el año indiocado
                                   if (valores[1].Contains(Program.options.anio.ToString()))
                                   {
                                        res = true;
                                   }
                                   else
                                   {
                                        System.Windows.Forms.MessageBox.Show(String.Format("La licencia solo es valida para consultar los años {0}", valores[1], Program.options.anio));
                                   }
                              }
                              else
                              {
                                   System.Windows.Forms.MessageBox.Show(String.Format("Esta licencia corresponde a otro contribuyente ({0})",valores[0]));
                              }
                         }
                    }
                    catch (System.Exception ex)
                    {
                         System.Windows.Forms.MessageBox.Show(String.Format("Imposible validar licencia [{0}]",ex.Message));
                    }
                    return res;
               }

               string m_llave = "";
          }
     }
}

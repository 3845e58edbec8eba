namespace ConsultaSAT
{
     partial class Form1
     {
          private System.ComponentModel.IContainer components = null;

          protected override void Dispose(bool disposing)
          {
               if (disposing && (components != null))
               {
                    components.Dispose();
               }
               base.Dispose(disposing);
          }

          #region Windows Form Designer generated code
          private void InitializeComponent()
          {
               this.lblEmisor = new System.Windows.Forms.Label();
               this.txtEmisor = new System.Windows.Forms.TextBox();
               this.lblCiec = new System.Windows.Forms.Label();
               this.txtCiec = new System.Windows.Forms.TextBox();
               this.lblTipo = new System.Windows.Forms.Label();
               this.cmbTipo = new System.Windows.Forms.ComboBox();
               this.lblMes = new System.Windows.Forms.Label();
               this.numMes = new System.Windows.Forms.NumericUpDown();
               this.lblAnio = new System.Windows.Forms.Label();
               this.numAnio = new System.Windows.Forms.NumericUpDown();
               this.btnConsultar = new System.Windows.Forms.Button();
               this.lblEstado = new System.Windows.Forms.Label();
               this.SuspendLayout();
               // 
               // etiquetas
               // 
               this.lblEmisor.Location = new System.Drawing.Point(12, 15);
               this.lblEmisor.Text = "RFC";
               this.lblCiec.Location = new System.Drawing.Point(12, 45);
               this.lblCiec.Text = "CIEC";
               this.lblTipo.Location = new System.Drawing.Point(12, 75);
               this.lblTipo.Text = "Tipo (R/E)";
               this.lblMes.Location = new System.Drawing.Point(12, 105);
               this.lblMes.Text = "Mes";
               this.lblAnio.Location = new System.Drawing.Point(12, 135);
               this.lblAnio.Text = "Año";
               // 
               // campos
               // 
               this.txtEmisor.Location = new System.Drawing.Point(120, 12);
               this.txtEmisor.Size = new System.Drawing.Size(160, 20);
               this.txtCiec.Location = new System.Drawing.Point(120, 42);
               this.txtCiec.Size = new System.Drawing.Size(160, 20);
               this.txtCiec.PasswordChar = '*';
               this.cmbTipo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
               this.cmbTipo.Items.AddRange(new object[] { "R", "E" });
               this.cmbTipo.Location = new System.Drawing.Point(120, 72);
               this.cmbTipo.Size = new System.Drawing.Size(60, 21);
               this.numMes.Location = new System.Drawing.Point(120, 102);
               this.numMes.Maximum = 12;
               this.numMes.Size = new System.Drawing.Size(60, 20);
               this.numAnio.Location = new System.Drawing.Point(120, 132);
               this.numAnio.Maximum = 9999;
               this.numAnio.Size = new System.Drawing.Size(60, 20);
               // 
               // btnConsultar
               // 
               this.btnConsultar.Location = new System.Drawing.Point(200, 130);
               this.btnConsultar.Size = new System.Drawing.Size(80, 24);
               this.btnConsultar.Text = "Consultar";
               this.btnConsultar.Click += new System.EventHandler(this.btnConsultar_Click);
               // 
               // lblEstado
               // 
               this.lblEstado.Location = new System.Drawing.Point(12, 165);
               this.lblEstado.Size = new System.Drawing.Size(268, 60);
               // 
               // Form1
               // 
               this.ClientSize = new System.Drawing.Size(292, 235);
               this.Controls.AddRange(new System.Windows.Forms.Control[] {
                    this.lblEmisor, this.txtEmisor, this.lblCiec, this.txtCiec, this.lblTipo, this.cmbTipo,
                    this.lblMes, this.numMes, this.lblAnio, this.numAnio, this.btnConsultar, this.lblEstado});
               this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
               this.MaximizeBox = false;
               this.Text = "ConsultaSAT";
               this.ResumeLayout(false);
          }
          #endregion

          private System.Windows.Forms.Label lblEmisor;
          private System.Windows.Forms.TextBox txtEmisor;
          private System.Windows.Forms.Label lblCiec;
          private System.Windows.Forms.TextBox txtCiec;
          private System.Windows.Forms.Label lblTipo;
          private System.Windows.Forms.ComboBox cmbTipo;
          private System.Windows.Forms.Label lblMes;
          private System.Windows.Forms.NumericUpDown numMes;
          private System.Windows.Forms.Label lblAnio;
          private System.Windows.Forms.NumericUpDown numAnio;
          private System.Windows.Forms.Button btnConsultar;
          private System.Windows.Forms.Label lblEstado;
     }
}

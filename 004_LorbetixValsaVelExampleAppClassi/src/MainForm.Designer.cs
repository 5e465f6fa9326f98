using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Lorbetix.ValsaVelExampleApp.ClassicDesktop
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.serialPort1 = new System.IO.Ports.SerialPort(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.lblnotificacion = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.pnlfichaexerno = new System.Windows.Forms.Panel();
            this.gbbt = new System.Windows.Forms.GroupBox();
            this.searchPairedBtDevicesButton = new FontAwesome.Sharp.IconButton();
            this.lbldispositivo = new System.Windows.Forms.Label();
            this.iconPictureBox1 = new FontAwesome.Sharp.IconPictureBox();
            this.portInfoComboBox = new System.Windows.Forms.ComboBox();
            this.progressBar2 = new System.Windows.Forms.ProgressBar();
            this.pnlbotones = new System.Windows.Forms.Panel();
            this.btnconbt = new FontAwesome.Sharp.IconButton();
            this.btncancelar = new FontAwesome.Sharp.IconButton();
            this.btnconectar = new FontAwesome.Sharp.IconButton();
            this.pnlencabezado = new System.Windows.Forms.Panel();
            this.pnlbtnventana = new System.Windows.Forms.Panel();
            this.btnmin = new FontAwesome.Sharp.IconPictureBox();
            this.btnclose = new FontAwesome.Sharp.IconPictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.timerinicio = new System.Windows.Forms.Timer(this.components);
            this.timer3 = new System.Windows.Forms.Timer(this.components);
            this.statusTextBox = new System.Windows.Forms.RichTextBox();
            this.pnlfichaexerno.SuspendLayout();
            this.gbbt.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.iconPictureBox1)).BeginInit();
            this.pnlbotones.SuspendLayout();
            this.pnlencabezado.SuspendLayout();
            this.pnlbtnventana.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnmin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnclose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.SuspendLayout();
            // 
            // serialPort1
            // 
            this.serialPort1.BaudRate = 115200;
            this.serialPort1.PortName = "COM5";
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // lblnotificacion
            // 
            this.lblnotificacion.AutoSize = true;
            this.lblnotificacion.Font = new System.Drawing.Font("Microsoft Sans Serif", 21.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblnotificacion.Location = new System.Drawing.Point(31, 129);
            this.lblnotificacion.Name = "lblnotificacion";
            this.lblnotificacion.Size = new System.Drawing.Size(577, 33);
            this.lblnotificacion.TabIndex = 16;
            this.lblnotificacion.Text = "Por favor, confirme el monto en la WisePad";
            // 
            // progressBar1
            // 
            this.progressBar1.ForeColor = System.Drawing.Color.Gray;
            this.progressBar1.Location = new System.Drawing.Point(7, 209);
            this.progressBar1.Maximum = 4;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(583, 33);
            this.progressBar1.TabIndex = 18;
            // 
            // pnlfichaexerno
            // 
            this.pnlfichaexerno.BackColor = System.Drawing.Color.Gainsboro;
            this.pnlfichaexerno.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlfichaexerno.Controls.Add(this.gbbt);
            this.pnlfichaexerno.Controls.Add(this.statusTextBox);
            this.pnlfichaexerno.Controls.Add(this.progressBar2);
            this.pnlfichaexerno.Controls.Add(this.pnlbotones);
            this.pnlfichaexerno.Controls.Add(this.progressBar1);
            this.pnlfichaexerno.Controls.Add(this.pnlencabezado);
            this.pnlfichaexerno.Controls.Add(this.lblnotificacion);
            this.pnlfichaexerno.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlfichaexerno.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnlfichaexerno.Location = new System.Drawing.Point(0, 0);
            this.pnlfichaexerno.Name = "pnlfichaexerno";
            this.pnlfichaexerno.Padding = new System.Windows.Forms.Padding(1);
            this.pnlfichaexerno.Size = new System.Drawing.Size(600, 350);
            this.pnlfichaexerno.TabIndex = 20;
            this.pnlfichaexerno.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlfichaexerno_MouseDown);
            // 
            // gbbt
            // 
            this.gbbt.Controls.Add(this.searchPairedBtDevicesButton);
            this.gbbt.Controls.Add(this.lbldispositivo);
            this.gbbt.Controls.Add(this.iconPictureBox1);
            this.gbbt.Controls.Add(this.portInfoComboBox);
            this.gbbt.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gbbt.Location = new System.Drawing.Point(12, 74);
            this.gbbt.Name = "gbbt";
            this.gbbt.Size = new System.Drawing.Size(576, 195);
            this.gbbt.TabIndex = 81;
            this.gbbt.TabStop = false;
            this.gbbt.Text = "Conectar a Bluetooth";
            this.gbbt.Visible = false;
            // 
            // searchPairedBtDevicesButton
            // 
            this.searchPairedBtDevicesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.searchPairedBtDevicesButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(78)))), ((int)(((byte)(103)))));
            this.searchPairedBtDevicesButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(48)))), ((int)(((byte)(63)))));
            this.searchPairedBtDevicesButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(48)))), ((int)(((byte)(63)))));
            this.searchPairedBtDevicesButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.searchPairedBtDevicesButton.Font = new System.Drawing.Font("Century Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.searchPairedBtDevicesButton.ForeColor = System.Drawing.Color.White;
            this.searchPairedBtDevicesButton.IconChar = FontAwesome.Sharp.IconChar.Search;
            this.searchPairedBtDevicesButton.IconColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(151)))), ((int)(((byte)(41)))));
            this.searchPairedBtDevicesButton.IconFont = FontAwesome.Sharp.IconFont.Auto;
            this.searchPairedBtDevicesButton.IconSize = 25;
            this.searchPairedBtDevicesButton.Location = new System.Drawing.Point(65, 59);
            this.searchPairedBtDevicesButton.Name = "searchPairedBtDevicesButton";
            this.searchPairedBtDevicesButton.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.searchPairedBtDevicesButton.Size = new System.Drawing.Size(449, 42);
            this.searchPairedBtDevicesButton.TabIndex = 23;
            this.searchPairedBtDevicesButton.Text = "Buscar dispositivos Bluetooth";
            this.searchPairedBtDevicesButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.searchPairedBtDevicesButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.searchPairedBtDevicesButton.UseVisualStyleBackColor = false;
            this.searchPairedBtDevicesButton.Visible = false;
            this.searchPairedBtDevicesButton.Click += new System.EventHandler(this.searchPairedBtDevicesButton_Click);
            // 
            // lbldispositivo
            // 
            this.lbldispositivo.AutoSize = true;
            this.lbldispositivo.Font = new System.Drawing.Font("Microsoft Sans Serif", 21.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbldispositivo.Location = new System.Drawing.Point(68, 64);
            this.lbldispositivo.Name = "lbldispositivo";
            this.lbldispositivo.Size = new System.Drawing.Size(357, 33);
            this.lbldispositivo.TabIndex = 18;
            this.lbldispositivo.Text = "Seleccione un Dispositivo:";
            // 
            // iconPictureBox1
            // 
            this.iconPictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.iconPictureBox1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(78)))), ((int)(((byte)(103)))));
            this.iconPictureBox1.IconChar = FontAwesome.Sharp.IconChar.ChevronDown;
            this.iconPictureBox1.IconColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(78)))), ((int)(((byte)(103)))));
            this.iconPictureBox1.IconFont = FontAwesome.Sharp.IconFont.Auto;
            this.iconPictureBox1.IconSize = 30;
            this.iconPictureBox1.Location = new System.Drawing.Point(536, 0);
            this.iconPictureBox1.Name = "iconPictureBox1";
            this.iconPictureBox1.Size = new System.Drawing.Size(34, 30);
            this.iconPictureBox1.TabIndex = 17;
            this.iconPictureBox1.TabStop = false;
            this.iconPictureBox1.Click += new System.EventHandler(this.iconPictureBox1_Click_1);
            // 
            // portInfoComboBox
            // 
            this.portInfoComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.portInfoComboBox.FormattingEnabled = true;
            this.portInfoComboBox.Location = new System.Drawing.Point(65, 113);
            this.portInfoComboBox.Name = "portInfoComboBox";
            this.portInfoComboBox.Size = new System.Drawing.Size(449, 32);
            this.portInfoComboBox.TabIndex = 5;
            this.portInfoComboBox.SelectedIndexChanged += new System.EventHandler(this.portInfoComboBox_SelectedIndexChanged_1);
            // 
            // progressBar2
            // 
            this.progressBar2.Location = new System.Drawing.Point(3, 210);
            this.progressBar2.Name = "progressBar2";
            this.progressBar2.Size = new System.Drawing.Size(590, 47);
            this.progressBar2.TabIndex = 24;
            this.progressBar2.Visible = false;
            // 
            // pnlbotones
            // 
            this.pnlbotones.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(98)))), ((int)(((byte)(120)))), ((int)(((byte)(157)))));
            this.pnlbotones.Controls.Add(this.btnconbt);
            this.pnlbotones.Controls.Add(this.btncancelar);
            this.pnlbotones.Controls.Add(this.btnconectar);
            this.pnlbotones.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlbotones.Location = new System.Drawing.Point(1, 291);
            this.pnlbotones.Name = "pnlbotones";
            this.pnlbotones.Size = new System.Drawing.Size(596, 56);
            this.pnlbotones.TabIndex = 79;
            // 
            // btnconbt
            // 
            this.btnconbt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnconbt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.btnconbt.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(48)))), ((int)(((byte)(63)))));
            this.btnconbt.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(48)))), ((int)(((byte)(63)))));
            this.btnconbt.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnconbt.Font = new System.Drawing.Font("Century Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnconbt.ForeColor = System.Drawing.Color.White;
            this.btnconbt.IconChar = FontAwesome.Sharp.IconChar.Bluetooth;
            this.btnconbt.IconColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(151)))), ((int)(((byte)(41)))));
            this.btnconbt.IconFont = FontAwesome.Sharp.IconFont.Auto;
            this.btnconbt.IconSize = 25;
            this.btnconbt.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnconbt.Location = new System.Drawing.Point(161, 7);
            this.btnconbt.Name = "btnconbt";
            this.btnconbt.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.btnconbt.Size = new System.Drawing.Size(146, 43);
            this.btnconbt.TabIndex = 20;
            this.btnconbt.Text = "Conectar Vía Bluetooth";
            this.btnconbt.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnconbt.UseVisualStyleBackColor = false;
            this.btnconbt.Visible = false;
            this.btnconbt.Click += new System.EventHandler(this.btnconbt_Click);
            // 
            // btncancelar
            // 
            this.btncancelar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btncancelar.BackColor = System.Drawing.Color.DarkRed;
            this.btncancelar.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(48)))), ((int)(((byte)(63)))));
            this.btncancelar.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(48)))), ((int)(((byte)(63)))));
            this.btncancelar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btncancelar.Font = new System.Drawing.Font("Century Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btncancelar.ForeColor = System.Drawing.Color.White;
            this.btncancelar.IconChar = FontAwesome.Sharp.IconChar.TimesCircle;
            this.btncancelar.IconColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(151)))), ((int)(((byte)(41)))));
            this.btncancelar.IconFont = FontAwesome.Sharp.IconFont.Auto;
            this.btncancelar.IconSize = 25;
            this.btncancelar.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btncancelar.Location = new System.Drawing.Point(423, 7);
            this.btncancelar.Name = "btncancelar";
            this.btncancelar.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.btncancelar.Size = new System.Drawing.Size(163, 43);
            this.btncancelar.TabIndex = 18;
            this.btncancelar.Text = "Cancelar Lectura de Tarjeta";
            this.btncancelar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btncancelar.UseVisualStyleBackColor = false;
            this.btncancelar.Click += new System.EventHandler(this.btncancelar_Click);
            // 
            // btnconectar
            // 
            this.btnconectar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnconectar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(78)))), ((int)(((byte)(103)))));
            this.btnconectar.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(48)))), ((int)(((byte)(63)))));
            this.btnconectar.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(48)))), ((int)(((byte)(63)))));
            this.btnconectar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnconectar.Font = new System.Drawing.Font("Century Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnconectar.ForeColor = System.Drawing.Color.White;
            this.btnconectar.IconChar = FontAwesome.Sharp.IconChar.Usb;
            this.btnconectar.IconColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(151)))), ((int)(((byte)(41)))));
            this.btnconectar.IconFont = FontAwesome.Sharp.IconFont.Auto;
            this.btnconectar.IconSize = 25;
            this.btnconectar.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnconectar.Location = new System.Drawing.Point(10, 7);
            this.btnconectar.Name = "btnconectar";
            this.btnconectar.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.btnconectar.Size = new System.Drawing.Size(145, 43);
            this.btnconectar.TabIndex = 19;
            this.btnconectar.Text = "Conectar USB Manualmente";
            this.btnconectar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnconectar.UseVisualStyleBackColor = false;
            this.btnconectar.Click += new System.EventHandler(this.btnentrar_Click);
            // 
            // pnlencabezado
            // 
            this.pnlencabezado.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(78)))), ((int)(((byte)(103)))));
            this.pnlencabezado.Controls.Add(this.pnlbtnventana);
            this.pnlencabezado.Controls.Add(this.pictureBox2);
            this.pnlencabezado.Controls.Add(this.pictureBox3);
            this.pnlencabezado.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlencabezado.Location = new System.Drawing.Point(1, 1);
            this.pnlencabezado.Name = "pnlencabezado";
            this.pnlencabezado.Size = new System.Drawing.Size(596, 47);
            this.pnlencabezado.TabIndex = 76;
            this.pnlencabezado.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlencabezado_MouseDown);
            // 
            // pnlbtnventana
            // 
            this.pnlbtnventana.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlbtnventana.Controls.Add(this.btnmin);
            this.pnlbtnventana.Controls.Add(this.btnclose);
            this.pnlbtnventana.Location = new System.Drawing.Point(511, 5);
            this.pnlbtnventana.Name = "pnlbtnventana";
            this.pnlbtnventana.Size = new System.Drawing.Size(78, 37);
            this.pnlbtnventana.TabIndex = 7;
            // 
            // btnmin
            // 
            this.btnmin.BackColor = System.Drawing.Color.Transparent;
            this.btnmin.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(151)))), ((int)(((byte)(41)))));
            this.btnmin.IconChar = FontAwesome.Sharp.IconChar.WindowMinimize;
            this.btnmin.IconColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(151)))), ((int)(((byte)(41)))));
            this.btnmin.IconFont = FontAwesome.Sharp.IconFont.Auto;
            this.btnmin.IconSize = 30;
            this.btnmin.Location = new System.Drawing.Point(6, 3);
            this.btnmin.Name = "btnmin";
            this.btnmin.Size = new System.Drawing.Size(34, 30);
            this.btnmin.TabIndex = 16;
            this.btnmin.TabStop = false;
            this.btnmin.Click += new System.EventHandler(this.btnmin_Click);
            // 
            // btnclose
            // 
            this.btnclose.BackColor = System.Drawing.Color.Transparent;
            this.btnclose.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(151)))), ((int)(((byte)(41)))));
            this.btnclose.IconChar = FontAwesome.Sharp.IconChar.WindowClose;
            this.btnclose.IconColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(151)))), ((int)(((byte)(41)))));
            this.btnclose.IconFont = FontAwesome.Sharp.IconFont.Auto;
            this.btnclose.IconSize = 30;
            this.btnclose.Location = new System.Drawing.Point(46, 4);
            this.btnclose.Name = "btnclose";
            this.btnclose.Size = new System.Drawing.Size(34, 30);
            this.btnclose.TabIndex = 14;
            this.btnclose.TabStop = false;
            this.btnclose.Click += new System.EventHandler(this.btnclose_Click);
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(8, 9);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(30, 30);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox2.TabIndex = 5;
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new System.Drawing.Point(44, 14);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(86, 25);
            this.pictureBox3.TabIndex = 6;
            this.pictureBox3.TabStop = false;
            // 
            // timer2
            // 
            this.timer2.Enabled = true;
            this.timer2.Interval = 1000;
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
            // 
            // timerinicio
            // 
            this.timerinicio.Enabled = true;
            this.timerinicio.Interval = 1000;
            this.timerinicio.Tick += new System.EventHandler(this.timerinicio_Tick);
            // 
            // timer3
            // 
            this.timer3.Tick += new System.EventHandler(this.timer3_Tick);
            // 
            // statusTextBox
            // 
            this.statusTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.statusTextBox.Location = new System.Drawing.Point(14, 108);
            this.statusTextBox.Name = "statusTextBox";
            this.statusTextBox.Size = new System.Drawing.Size(576, 153);
            this.statusTextBox.TabIndex = 82;
            this.statusTextBox.Text = "";
            this.statusTextBox.Visible = false;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(600, 350);
            this.Controls.Add(this.pnlfichaexerno);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Cobro con tarjeta - SeldaZo";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
            this.pnlfichaexerno.ResumeLayout(false);
            this.pnlfichaexerno.PerformLayout();
            this.gbbt.ResumeLayout(false);
            this.gbbt.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.iconPictureBox1)).EndInit();
            this.pnlbotones.ResumeLayout(false);
            this.pnlencabezado.ResumeLayout(false);
            this.pnlbtnventana.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnmin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnclose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private System.IO.Ports.SerialPort serialPort1;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label lblnotificacion;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Panel pnlfichaexerno;
        private System.Windows.Forms.Panel pnlbotones;
        private FontAwesome.Sharp.IconButton btncancelar;
        private FontAwesome.Sharp.IconButton btnconectar;
        private System.Windows.Forms.Panel pnlencabezado;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.Panel pnlbtnventana;
        private FontAwesome.Sharp.IconPictureBox btnmin;
        private FontAwesome.Sharp.IconPictureBox btnclose;
        private Timer timer2;
        private Timer timerinicio;
        private System.Windows.Forms.ProgressBar progressBar2;
        private Timer timer3;
        private FontAwesome.Sharp.IconButton btnconbt;
        private GroupBox gbbt;
        private FontAwesome.Sharp.IconButton searchPairedBtDevicesButton;
        private Label lbldispositivo;
        private FontAwesome.Sharp.IconPictureBox iconPictureBox1;
        private ComboBox portInfoComboBox;
        private RichTextBox statusTextBox;
    }
}

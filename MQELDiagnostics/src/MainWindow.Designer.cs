namespace MQELDiagnostics
{
  partial class MainWindow
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if(disposing && (components != null))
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainWindow));
      this.label1 = new System.Windows.Forms.Label();
      this.comboBoxResolution = new System.Windows.Forms.ComboBox();
      this.comboBoxWindowType = new System.Windows.Forms.ComboBox();
      this.label2 = new System.Windows.Forms.Label();
      this.groupBoxDefaults = new System.Windows.Forms.GroupBox();
      this.buttonRestoreUltra = new System.Windows.Forms.Button();
      this.buttonRestoreHigh = new System.Windows.Forms.Button();
      this.buttonRestoreMedium = new System.Windows.Forms.Button();
      this.buttonRestoreLow = new System.Windows.Forms.Button();
      this.groupBoxDisplay = new System.Windows.Forms.GroupBox();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.buttonOK = new System.Windows.Forms.Button();
      this.groupBoxTroubleshooting = new System.Windows.Forms.GroupBox();
      this.buttonDirectX = new System.Windows.Forms.Button();
      this.buttonForceRepatch = new System.Windows.Forms.Button();
      this.buttonExport = new System.Windows.Forms.Button();
      this.buttonRepair = new System.Windows.Forms.Button();
      this.progressBarExport = new System.Windows.Forms.ProgressBar();
      this.backgroundWorkerExport = new System.ComponentModel.BackgroundWorker();
      this.checkBoxAdvanced = new System.Windows.Forms.CheckBox();
      this.panelBottom = new System.Windows.Forms.Panel();
      this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
      this.groupBoxAdvanced = new System.Windows.Forms.GroupBox();
      this.advancedObjectComplexity = new System.Windows.Forms.ComboBox();
      this.label10 = new System.Windows.Forms.Label();
      this.advancedSSAO = new System.Windows.Forms.ComboBox();
      this.label9 = new System.Windows.Forms.Label();
      this.advancedFXAA = new System.Windows.Forms.ComboBox();
      this.label8 = new System.Windows.Forms.Label();
      this.advancedUseTopFrustumOnly = new System.Windows.Forms.CheckBox();
      this.advancedFog = new System.Windows.Forms.CheckBox();
      this.advancedDistortion = new System.Windows.Forms.CheckBox();
      this.advancedGlow = new System.Windows.Forms.CheckBox();
      this.advancedShadowsQuality = new System.Windows.Forms.ComboBox();
      this.label7 = new System.Windows.Forms.Label();
      this.label6 = new System.Windows.Forms.Label();
      this.advancedRenderQuality = new System.Windows.Forms.NumericUpDown();
      this.label5 = new System.Windows.Forms.Label();
      this.advancedGamma = new System.Windows.Forms.NumericUpDown();
      this.label4 = new System.Windows.Forms.Label();
      this.advancedFPSClampingNoFocus = new System.Windows.Forms.NumericUpDown();
      this.label3 = new System.Windows.Forms.Label();
      this.advancedFPSClamping = new System.Windows.Forms.NumericUpDown();
      this.advancedVSync = new System.Windows.Forms.CheckBox();
      this.backgroundWorkerRepair = new System.ComponentModel.BackgroundWorker();
      this.groupBoxDefaults.SuspendLayout();
      this.groupBoxDisplay.SuspendLayout();
      this.groupBoxTroubleshooting.SuspendLayout();
      this.panelBottom.SuspendLayout();
      this.flowLayoutPanel.SuspendLayout();
      this.groupBoxAdvanced.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.advancedRenderQuality)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.advancedGamma)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.advancedFPSClampingNoFocus)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.advancedFPSClamping)).BeginInit();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(7, 49);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(64, 13);
      this.label1.TabIndex = 0;
      this.label1.Text = "Screen Size";
      // 
      // comboBoxResolution
      // 
      this.comboBoxResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxResolution.FormattingEnabled = true;
      this.comboBoxResolution.Location = new System.Drawing.Point(89, 46);
      this.comboBoxResolution.Name = "comboBoxResolution";
      this.comboBoxResolution.Size = new System.Drawing.Size(443, 21);
      this.comboBoxResolution.TabIndex = 1;
      this.comboBoxResolution.SelectionChangeCommitted += new System.EventHandler(this.displaySetting_ValueChanged);
      // 
      // comboBoxWindowType
      // 
      this.comboBoxWindowType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxWindowType.FormattingEnabled = true;
      this.comboBoxWindowType.Items.AddRange(new object[] {
            "Windowed",
            "Windowed (Fullscreen)",
            "Fullscreen"});
      this.comboBoxWindowType.Location = new System.Drawing.Point(89, 19);
      this.comboBoxWindowType.Name = "comboBoxWindowType";
      this.comboBoxWindowType.Size = new System.Drawing.Size(443, 21);
      this.comboBoxWindowType.TabIndex = 3;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(7, 22);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(73, 13);
      this.label2.TabIndex = 2;
      this.label2.Text = "Window Type";
      // 
      // groupBoxDefaults
      // 
      this.groupBoxDefaults.Controls.Add(this.buttonRestoreUltra);
      this.groupBoxDefaults.Controls.Add(this.buttonRestoreHigh);
      this.groupBoxDefaults.Controls.Add(this.buttonRestoreMedium);
      this.groupBoxDefaults.Controls.Add(this.buttonRestoreLow);
      this.groupBoxDefaults.Location = new System.Drawing.Point(3, 259);
      this.groupBoxDefaults.Name = "groupBoxDefaults";
      this.groupBoxDefaults.Size = new System.Drawing.Size(538, 54);
      this.groupBoxDefaults.TabIndex = 4;
      this.groupBoxDefaults.TabStop = false;
      this.groupBoxDefaults.Text = "Restore Defaults";
      // 
      // buttonRestoreUltra
      // 
      this.buttonRestoreUltra.Enabled = false;
      this.buttonRestoreUltra.Location = new System.Drawing.Point(399, 19);
      this.buttonRestoreUltra.Name = "buttonRestoreUltra";
      this.buttonRestoreUltra.Size = new System.Drawing.Size(125, 23);
      this.buttonRestoreUltra.TabIndex = 3;
      this.buttonRestoreUltra.Text = "Ultra";
      this.buttonRestoreUltra.UseVisualStyleBackColor = true;
      this.buttonRestoreUltra.Click += new System.EventHandler(this.buttonRestoreUltra_Click);
      // 
      // buttonRestoreHigh
      // 
      this.buttonRestoreHigh.Enabled = false;
      this.buttonRestoreHigh.Location = new System.Drawing.Point(268, 19);
      this.buttonRestoreHigh.Name = "buttonRestoreHigh";
      this.buttonRestoreHigh.Size = new System.Drawing.Size(125, 23);
      this.buttonRestoreHigh.TabIndex = 2;
      this.buttonRestoreHigh.Text = "High";
      this.buttonRestoreHigh.UseVisualStyleBackColor = true;
      this.buttonRestoreHigh.Click += new System.EventHandler(this.buttonRestoreHigh_Click);
      // 
      // buttonRestoreMedium
      // 
      this.buttonRestoreMedium.Enabled = false;
      this.buttonRestoreMedium.Location = new System.Drawing.Point(137, 19);
      this.buttonRestoreMedium.Name = "buttonRestoreMedium";
      this.buttonRestoreMedium.Size = new System.Drawing.Size(125, 23);
      this.buttonRestoreMedium.TabIndex = 1;
      this.buttonRestoreMedium.Text = "Medium";
      this.buttonRestoreMedium.UseVisualStyleBackColor = true;
      this.buttonRestoreMedium.Click += new System.EventHandler(this.buttonRestoreMedium_Click);
      // 
      // buttonRestoreLow
      // 
      this.buttonRestoreLow.Enabled = false;
      this.buttonRestoreLow.Location = new System.Drawing.Point(6, 19);
      this.buttonRestoreLow.Name = "buttonRestoreLow";
      this.buttonRestoreLow.Size = new System.Drawing.Size(125, 23);
      this.buttonRestoreLow.TabIndex = 0;
      this.buttonRestoreLow.Text = "Low";
      this.buttonRestoreLow.UseVisualStyleBackColor = true;
      this.buttonRestoreLow.Click += new System.EventHandler(this.buttonRestoreLow_Click);
      // 
      // groupBoxDisplay
      // 
      this.groupBoxDisplay.Controls.Add(this.comboBoxWindowType);
      this.groupBoxDisplay.Controls.Add(this.label1);
      this.groupBoxDisplay.Controls.Add(this.comboBoxResolution);
      this.groupBoxDisplay.Controls.Add(this.label2);
      this.groupBoxDisplay.Location = new System.Drawing.Point(3, 3);
      this.groupBoxDisplay.Name = "groupBoxDisplay";
      this.groupBoxDisplay.Size = new System.Drawing.Size(538, 80);
      this.groupBoxDisplay.TabIndex = 5;
      this.groupBoxDisplay.TabStop = false;
      this.groupBoxDisplay.Text = "Display Settings";
      // 
      // buttonCancel
      // 
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.Location = new System.Drawing.Point(457, 16);
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.Size = new System.Drawing.Size(75, 23);
      this.buttonCancel.TabIndex = 6;
      this.buttonCancel.Text = "Cancel";
      this.buttonCancel.UseVisualStyleBackColor = true;
      this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
      // 
      // buttonOK
      // 
      this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.buttonOK.Location = new System.Drawing.Point(376, 16);
      this.buttonOK.Name = "buttonOK";
      this.buttonOK.Size = new System.Drawing.Size(75, 23);
      this.buttonOK.TabIndex = 7;
      this.buttonOK.Text = "OK";
      this.buttonOK.UseVisualStyleBackColor = true;
      this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
      // 
      // groupBoxTroubleshooting
      // 
      this.groupBoxTroubleshooting.Controls.Add(this.buttonDirectX);
      this.groupBoxTroubleshooting.Controls.Add(this.buttonForceRepatch);
      this.groupBoxTroubleshooting.Controls.Add(this.buttonExport);
      this.groupBoxTroubleshooting.Controls.Add(this.buttonRepair);
      this.groupBoxTroubleshooting.Location = new System.Drawing.Point(3, 319);
      this.groupBoxTroubleshooting.Name = "groupBoxTroubleshooting";
      this.groupBoxTroubleshooting.Size = new System.Drawing.Size(538, 52);
      this.groupBoxTroubleshooting.TabIndex = 8;
      this.groupBoxTroubleshooting.TabStop = false;
      this.groupBoxTroubleshooting.Text = "Troubleshooting";
      // 
      // buttonDirectX
      // 
      this.buttonDirectX.Location = new System.Drawing.Point(399, 19);
      this.buttonDirectX.Name = "buttonDirectX";
      this.buttonDirectX.Size = new System.Drawing.Size(125, 23);
      this.buttonDirectX.TabIndex = 7;
      this.buttonDirectX.Text = "Reinstall Direct X";
      this.buttonDirectX.UseVisualStyleBackColor = true;
      this.buttonDirectX.Click += new System.EventHandler(this.buttonDirectX_Click);
      // 
      // buttonForceRepatch
      // 
      this.buttonForceRepatch.Location = new System.Drawing.Point(137, 19);
      this.buttonForceRepatch.Name = "buttonForceRepatch";
      this.buttonForceRepatch.Size = new System.Drawing.Size(125, 23);
      this.buttonForceRepatch.TabIndex = 6;
      this.buttonForceRepatch.Text = "Force Repatch";
      this.buttonForceRepatch.UseVisualStyleBackColor = true;
      this.buttonForceRepatch.Click += new System.EventHandler(this.buttonForceRepatch_Click);
      // 
      // buttonExport
      // 
      this.buttonExport.Location = new System.Drawing.Point(268, 19);
      this.buttonExport.Name = "buttonExport";
      this.buttonExport.Size = new System.Drawing.Size(125, 23);
      this.buttonExport.TabIndex = 5;
      this.buttonExport.Text = "Export Debug Data";
      this.buttonExport.UseVisualStyleBackColor = true;
      this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
      // 
      // buttonRepair
      // 
      this.buttonRepair.Location = new System.Drawing.Point(6, 19);
      this.buttonRepair.Name = "buttonRepair";
      this.buttonRepair.Size = new System.Drawing.Size(125, 23);
      this.buttonRepair.TabIndex = 4;
      this.buttonRepair.Text = "Repair";
      this.buttonRepair.UseVisualStyleBackColor = true;
      this.buttonRepair.Click += new System.EventHandler(this.buttonRepair_Click);
      // 
      // progressBarExport
      // 
      this.progressBarExport.Location = new System.Drawing.Point(6, 16);
      this.progressBarExport.Name = "progressBarExport";
      this.progressBarExport.Size = new System.Drawing.Size(526, 23);
      this.progressBarExport.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
      this.progressBarExport.TabIndex = 6;
      this.progressBarExport.Visible = false;
      // 
      // backgroundWorkerExport
      // 
      this.backgroundWorkerExport.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerExport_DoWork);
      this.backgroundWorkerExport.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerExport_RunWorkerCompleted);
      // 
      // checkBoxAdvanced
      // 
      this.checkBoxAdvanced.AutoSize = true;
      this.checkBoxAdvanced.Location = new System.Drawing.Point(6, 20);
      this.checkBoxAdvanced.Name = "checkBoxAdvanced";
      this.checkBoxAdvanced.Size = new System.Drawing.Size(75, 17);
      this.checkBoxAdvanced.TabIndex = 9;
      this.checkBoxAdvanced.Text = "Advanced";
      this.checkBoxAdvanced.UseVisualStyleBackColor = true;
      this.checkBoxAdvanced.CheckedChanged += new System.EventHandler(this.checkBoxAdvanced_CheckedChanged);
      // 
      // panelBottom
      // 
      this.panelBottom.Controls.Add(this.progressBarExport);
      this.panelBottom.Controls.Add(this.checkBoxAdvanced);
      this.panelBottom.Controls.Add(this.buttonOK);
      this.panelBottom.Controls.Add(this.buttonCancel);
      this.panelBottom.Location = new System.Drawing.Point(3, 377);
      this.panelBottom.Name = "panelBottom";
      this.panelBottom.Size = new System.Drawing.Size(538, 51);
      this.panelBottom.TabIndex = 10;
      // 
      // flowLayoutPanel
      // 
      this.flowLayoutPanel.AutoSize = true;
      this.flowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.flowLayoutPanel.Controls.Add(this.groupBoxDisplay);
      this.flowLayoutPanel.Controls.Add(this.groupBoxAdvanced);
      this.flowLayoutPanel.Controls.Add(this.groupBoxDefaults);
      this.flowLayoutPanel.Controls.Add(this.groupBoxTroubleshooting);
      this.flowLayoutPanel.Controls.Add(this.panelBottom);
      this.flowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
      this.flowLayoutPanel.Location = new System.Drawing.Point(1, 3);
      this.flowLayoutPanel.Name = "flowLayoutPanel";
      this.flowLayoutPanel.Size = new System.Drawing.Size(544, 431);
      this.flowLayoutPanel.TabIndex = 11;
      // 
      // groupBoxAdvanced
      // 
      this.groupBoxAdvanced.Controls.Add(this.advancedObjectComplexity);
      this.groupBoxAdvanced.Controls.Add(this.label10);
      this.groupBoxAdvanced.Controls.Add(this.advancedSSAO);
      this.groupBoxAdvanced.Controls.Add(this.label9);
      this.groupBoxAdvanced.Controls.Add(this.advancedFXAA);
      this.groupBoxAdvanced.Controls.Add(this.label8);
      this.groupBoxAdvanced.Controls.Add(this.advancedUseTopFrustumOnly);
      this.groupBoxAdvanced.Controls.Add(this.advancedFog);
      this.groupBoxAdvanced.Controls.Add(this.advancedDistortion);
      this.groupBoxAdvanced.Controls.Add(this.advancedGlow);
      this.groupBoxAdvanced.Controls.Add(this.advancedShadowsQuality);
      this.groupBoxAdvanced.Controls.Add(this.label7);
      this.groupBoxAdvanced.Controls.Add(this.label6);
      this.groupBoxAdvanced.Controls.Add(this.advancedRenderQuality);
      this.groupBoxAdvanced.Controls.Add(this.label5);
      this.groupBoxAdvanced.Controls.Add(this.advancedGamma);
      this.groupBoxAdvanced.Controls.Add(this.label4);
      this.groupBoxAdvanced.Controls.Add(this.advancedFPSClampingNoFocus);
      this.groupBoxAdvanced.Controls.Add(this.label3);
      this.groupBoxAdvanced.Controls.Add(this.advancedFPSClamping);
      this.groupBoxAdvanced.Controls.Add(this.advancedVSync);
      this.groupBoxAdvanced.Location = new System.Drawing.Point(3, 89);
      this.groupBoxAdvanced.Name = "groupBoxAdvanced";
      this.groupBoxAdvanced.Size = new System.Drawing.Size(538, 164);
      this.groupBoxAdvanced.TabIndex = 12;
      this.groupBoxAdvanced.TabStop = false;
      this.groupBoxAdvanced.Text = "Advanced Settings";
      this.groupBoxAdvanced.Visible = false;
      // 
      // advancedObjectComplexity
      // 
      this.advancedObjectComplexity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.advancedObjectComplexity.FormattingEnabled = true;
      this.advancedObjectComplexity.Items.AddRange(new object[] {
            "Low",
            "Medium",
            "High",
            "Ultra"});
      this.advancedObjectComplexity.Location = new System.Drawing.Point(391, 104);
      this.advancedObjectComplexity.Name = "advancedObjectComplexity";
      this.advancedObjectComplexity.Size = new System.Drawing.Size(133, 21);
      this.advancedObjectComplexity.TabIndex = 18;
      this.advancedObjectComplexity.SelectionChangeCommitted += new System.EventHandler(this.displaySetting_ValueChanged);
      // 
      // label10
      // 
      this.label10.AutoSize = true;
      this.label10.Location = new System.Drawing.Point(282, 107);
      this.label10.Name = "label10";
      this.label10.Size = new System.Drawing.Size(91, 13);
      this.label10.TabIndex = 17;
      this.label10.Text = "Object Complexity";
      // 
      // advancedSSAO
      // 
      this.advancedSSAO.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.advancedSSAO.FormattingEnabled = true;
      this.advancedSSAO.Items.AddRange(new object[] {
            "Low",
            "Medium",
            "High",
            "Ultra"});
      this.advancedSSAO.Location = new System.Drawing.Point(391, 77);
      this.advancedSSAO.Name = "advancedSSAO";
      this.advancedSSAO.Size = new System.Drawing.Size(133, 21);
      this.advancedSSAO.TabIndex = 16;
      this.advancedSSAO.SelectionChangeCommitted += new System.EventHandler(this.displaySetting_ValueChanged);
      // 
      // label9
      // 
      this.label9.AutoSize = true;
      this.label9.Location = new System.Drawing.Point(282, 80);
      this.label9.Name = "label9";
      this.label9.Size = new System.Drawing.Size(95, 13);
      this.label9.TabIndex = 15;
      this.label9.Text = "Ambient Occlusion";
      // 
      // advancedFXAA
      // 
      this.advancedFXAA.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.advancedFXAA.FormattingEnabled = true;
      this.advancedFXAA.Items.AddRange(new object[] {
            "Disabled",
            "2X",
            "4X",
            "8X"});
      this.advancedFXAA.Location = new System.Drawing.Point(391, 50);
      this.advancedFXAA.Name = "advancedFXAA";
      this.advancedFXAA.Size = new System.Drawing.Size(133, 21);
      this.advancedFXAA.TabIndex = 14;
      this.advancedFXAA.SelectionChangeCommitted += new System.EventHandler(this.displaySetting_ValueChanged);
      // 
      // label8
      // 
      this.label8.AutoSize = true;
      this.label8.Location = new System.Drawing.Point(282, 53);
      this.label8.Name = "label8";
      this.label8.Size = new System.Drawing.Size(64, 13);
      this.label8.TabIndex = 13;
      this.label8.Text = "Anti-Aliasing";
      // 
      // advancedUseTopFrustumOnly
      // 
      this.advancedUseTopFrustumOnly.AutoSize = true;
      this.advancedUseTopFrustumOnly.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.advancedUseTopFrustumOnly.Location = new System.Drawing.Point(286, 134);
      this.advancedUseTopFrustumOnly.Name = "advancedUseTopFrustumOnly";
      this.advancedUseTopFrustumOnly.Size = new System.Drawing.Size(122, 17);
      this.advancedUseTopFrustumOnly.TabIndex = 12;
      this.advancedUseTopFrustumOnly.Text = "High Range Visibility";
      this.advancedUseTopFrustumOnly.UseVisualStyleBackColor = true;
      this.advancedUseTopFrustumOnly.CheckedChanged += new System.EventHandler(this.displaySetting_ValueChanged);
      // 
      // advancedFog
      // 
      this.advancedFog.AutoSize = true;
      this.advancedFog.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.advancedFog.Location = new System.Drawing.Point(236, 134);
      this.advancedFog.Name = "advancedFog";
      this.advancedFog.Size = new System.Drawing.Size(44, 17);
      this.advancedFog.TabIndex = 11;
      this.advancedFog.Text = "Fog";
      this.advancedFog.UseVisualStyleBackColor = true;
      this.advancedFog.CheckedChanged += new System.EventHandler(this.displaySetting_ValueChanged);
      // 
      // advancedDistortion
      // 
      this.advancedDistortion.AutoSize = true;
      this.advancedDistortion.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.advancedDistortion.Location = new System.Drawing.Point(160, 134);
      this.advancedDistortion.Name = "advancedDistortion";
      this.advancedDistortion.Size = new System.Drawing.Size(70, 17);
      this.advancedDistortion.TabIndex = 10;
      this.advancedDistortion.Text = "Distortion";
      this.advancedDistortion.UseVisualStyleBackColor = true;
      this.advancedDistortion.CheckedChanged += new System.EventHandler(this.displaySetting_ValueChanged);
      // 
      // advancedGlow
      // 
      this.advancedGlow.AutoSize = true;
      this.advancedGlow.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.advancedGlow.Location = new System.Drawing.Point(104, 134);
      this.advancedGlow.Name = "advancedGlow";
      this.advancedGlow.Size = new System.Drawing.Size(50, 17);
      this.advancedGlow.TabIndex = 9;
      this.advancedGlow.Text = "Glow";
      this.advancedGlow.UseVisualStyleBackColor = true;
      this.advancedGlow.CheckedChanged += new System.EventHandler(this.displaySetting_ValueChanged);
      // 
      // advancedShadowsQuality
      // 
      this.advancedShadowsQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.advancedShadowsQuality.FormattingEnabled = true;
      this.advancedShadowsQuality.Items.AddRange(new object[] {
            "Low",
            "Medium",
            "High",
            "Ultra"});
      this.advancedShadowsQuality.Location = new System.Drawing.Point(391, 23);
      this.advancedShadowsQuality.Name = "advancedShadowsQuality";
      this.advancedShadowsQuality.Size = new System.Drawing.Size(133, 21);
      this.advancedShadowsQuality.TabIndex = 5;
      this.advancedShadowsQuality.SelectionChangeCommitted += new System.EventHandler(this.displaySetting_ValueChanged);
      // 
      // label7
      // 
      this.label7.AutoSize = true;
      this.label7.Location = new System.Drawing.Point(282, 26);
      this.label7.Name = "label7";
      this.label7.Size = new System.Drawing.Size(81, 13);
      this.label7.TabIndex = 4;
      this.label7.Text = "Shadow Quality";
      // 
      // label6
      // 
      this.label6.AutoSize = true;
      this.label6.Location = new System.Drawing.Point(12, 104);
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size(86, 13);
      this.label6.TabIndex = 8;
      this.label6.Text = "Rendering Scale";
      // 
      // advancedRenderQuality
      // 
      this.advancedRenderQuality.DecimalPlaces = 2;
      this.advancedRenderQuality.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
      this.advancedRenderQuality.Location = new System.Drawing.Point(129, 102);
      this.advancedRenderQuality.Maximum = new decimal(new int[] {
            2,
            0,
            0,
            0});
      this.advancedRenderQuality.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            65536});
      this.advancedRenderQuality.Name = "advancedRenderQuality";
      this.advancedRenderQuality.Size = new System.Drawing.Size(133, 20);
      this.advancedRenderQuality.TabIndex = 7;
      this.advancedRenderQuality.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.advancedRenderQuality.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.advancedRenderQuality.ValueChanged += new System.EventHandler(this.displaySetting_ValueChanged);
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.Location = new System.Drawing.Point(12, 78);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(43, 13);
      this.label5.TabIndex = 6;
      this.label5.Text = "Gamma";
      // 
      // advancedGamma
      // 
      this.advancedGamma.DecimalPlaces = 2;
      this.advancedGamma.Increment = new decimal(new int[] {
            2,
            0,
            0,
            131072});
      this.advancedGamma.Location = new System.Drawing.Point(129, 76);
      this.advancedGamma.Maximum = new decimal(new int[] {
            2,
            0,
            0,
            0});
      this.advancedGamma.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            65536});
      this.advancedGamma.Name = "advancedGamma";
      this.advancedGamma.Size = new System.Drawing.Size(133, 20);
      this.advancedGamma.TabIndex = 5;
      this.advancedGamma.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.advancedGamma.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.advancedGamma.ValueChanged += new System.EventHandler(this.displaySetting_ValueChanged);
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(12, 53);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(111, 13);
      this.label4.TabIndex = 4;
      this.label4.Text = "Max Background FPS";
      // 
      // advancedFPSClampingNoFocus
      // 
      this.advancedFPSClampingNoFocus.Location = new System.Drawing.Point(129, 51);
      this.advancedFPSClampingNoFocus.Maximum = new decimal(new int[] {
            130,
            0,
            0,
            0});
      this.advancedFPSClampingNoFocus.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            0});
      this.advancedFPSClampingNoFocus.Name = "advancedFPSClampingNoFocus";
      this.advancedFPSClampingNoFocus.Size = new System.Drawing.Size(133, 20);
      this.advancedFPSClampingNoFocus.TabIndex = 3;
      this.advancedFPSClampingNoFocus.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.advancedFPSClampingNoFocus.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
      this.advancedFPSClampingNoFocus.ValueChanged += new System.EventHandler(this.displaySetting_ValueChanged);
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(12, 27);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(107, 13);
      this.label3.TabIndex = 2;
      this.label3.Text = "Max Foreground FPS";
      // 
      // advancedFPSClamping
      // 
      this.advancedFPSClamping.Location = new System.Drawing.Point(129, 25);
      this.advancedFPSClamping.Maximum = new decimal(new int[] {
            130,
            0,
            0,
            0});
      this.advancedFPSClamping.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            0});
      this.advancedFPSClamping.Name = "advancedFPSClamping";
      this.advancedFPSClamping.Size = new System.Drawing.Size(133, 20);
      this.advancedFPSClamping.TabIndex = 1;
      this.advancedFPSClamping.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.advancedFPSClamping.Value = new decimal(new int[] {
            40,
            0,
            0,
            0});
      this.advancedFPSClamping.ValueChanged += new System.EventHandler(this.displaySetting_ValueChanged);
      // 
      // advancedVSync
      // 
      this.advancedVSync.AutoSize = true;
      this.advancedVSync.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.advancedVSync.Location = new System.Drawing.Point(10, 134);
      this.advancedVSync.Name = "advancedVSync";
      this.advancedVSync.Size = new System.Drawing.Size(88, 17);
      this.advancedVSync.TabIndex = 0;
      this.advancedVSync.Text = "Vertical Sync";
      this.advancedVSync.UseVisualStyleBackColor = true;
      this.advancedVSync.CheckedChanged += new System.EventHandler(this.displaySetting_ValueChanged);
      // 
      // backgroundWorkerRepair
      // 
      this.backgroundWorkerRepair.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerRepair_DoWork);
      this.backgroundWorkerRepair.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerRepair_RunWorkerCompleted);
      // 
      // MainWindow
      // 
      this.AcceptButton = this.buttonOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoSize = true;
      this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.CancelButton = this.buttonCancel;
      this.ClientSize = new System.Drawing.Size(551, 438);
      this.Controls.Add(this.flowLayoutPanel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "MainWindow";
      this.Text = "The Mighty Quest For Epic Options";
      this.groupBoxDefaults.ResumeLayout(false);
      this.groupBoxDisplay.ResumeLayout(false);
      this.groupBoxDisplay.PerformLayout();
      this.groupBoxTroubleshooting.ResumeLayout(false);
      this.panelBottom.ResumeLayout(false);
      this.panelBottom.PerformLayout();
      this.flowLayoutPanel.ResumeLayout(false);
      this.groupBoxAdvanced.ResumeLayout(false);
      this.groupBoxAdvanced.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.advancedRenderQuality)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.advancedGamma)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.advancedFPSClampingNoFocus)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.advancedFPSClamping)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.ComboBox comboBoxResolution;
    private System.Windows.Forms.ComboBox comboBoxWindowType;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.GroupBox groupBoxDefaults;
    private System.Windows.Forms.Button buttonRestoreUltra;
    private System.Windows.Forms.Button buttonRestoreHigh;
    private System.Windows.Forms.Button buttonRestoreMedium;
    private System.Windows.Forms.Button buttonRestoreLow;
    private System.Windows.Forms.GroupBox groupBoxDisplay;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.Button buttonOK;
    private System.Windows.Forms.GroupBox groupBoxTroubleshooting;
    private System.Windows.Forms.Button buttonExport;
    private System.Windows.Forms.Button buttonRepair;
    private System.Windows.Forms.ProgressBar progressBarExport;
    private System.ComponentModel.BackgroundWorker backgroundWorkerExport;
    private System.Windows.Forms.CheckBox checkBoxAdvanced;
    private System.Windows.Forms.Panel panelBottom;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;
    private System.Windows.Forms.GroupBox groupBoxAdvanced;
    private System.Windows.Forms.Button buttonForceRepatch;
    private System.ComponentModel.BackgroundWorker backgroundWorkerRepair;
    private System.Windows.Forms.CheckBox advancedVSync;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.NumericUpDown advancedGamma;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.NumericUpDown advancedFPSClampingNoFocus;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.NumericUpDown advancedFPSClamping;
    private System.Windows.Forms.ComboBox advancedObjectComplexity;
    private System.Windows.Forms.Label label10;
    private System.Windows.Forms.ComboBox advancedSSAO;
    private System.Windows.Forms.Label label9;
    private System.Windows.Forms.ComboBox advancedFXAA;
    private System.Windows.Forms.Label label8;
    private System.Windows.Forms.CheckBox advancedUseTopFrustumOnly;
    private System.Windows.Forms.CheckBox advancedFog;
    private System.Windows.Forms.CheckBox advancedDistortion;
    private System.Windows.Forms.CheckBox advancedGlow;
    private System.Windows.Forms.ComboBox advancedShadowsQuality;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.NumericUpDown advancedRenderQuality;
    private System.Windows.Forms.Button buttonDirectX;
  }
}

namespace App.LinkGrid {
    public class CredentialsDialog : System.Windows.Forms.Form {
        private System.ComponentModel.IContainer components = null;
        private App.Filtering.BufferedTableLayoutPanel m_TableLayoutPanel_Main;
        private ComponentFactory.Krypton.Toolkit.KryptonPanel m_KryptonPanel_Form;
        private App.Filtering.BufferedTableLayoutPanel m_TableLayoutPanel_Form;
        private System.Windows.Forms.Panel m_Panel_Form;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel lbl_Header;
        private App.Filtering.BufferedTableLayoutPanel m_TableLayoutPanel_AVLAN;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel lbl_UserName;
        private ComponentFactory.Krypton.Toolkit.KryptonTextBox m_KryptonTextBox_UserName;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel lbl_Password;
        private ComponentFactory.Krypton.Toolkit.KryptonTextBox m_KryptonTextBox_Password;
        private ComponentFactory.Krypton.Toolkit.KryptonPanel m_KryptonPanel_VerticalSpacer1;
        private ComponentFactory.Krypton.Toolkit.KryptonPanel m_KryptonPanel_Buttons;
        private App.Filtering.BufferedTableLayoutPanel m_TableLayoutPanel_Buttons;
        private ComponentFactory.Krypton.Toolkit.KryptonButton btn_Save;
        private ComponentFactory.Krypton.Toolkit.KryptonButton btn_Cancel;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel LBL_AVLAN;

        private string m_UserName;
        private string m_Password;
        private System.Func<string, string, bool> m_Validator;

        public CredentialsDialog() {
            InitializeComponent();
            ((Renlaza.FXWF.GuiAbstractionWF)Sql.Singleton<b.ErrorReporter>.GetInstance()).LocalizeComponent(this);
        }

        public string GetUserName() {
            return m_UserName;
        }

        public void SetUserName(string value) {
            m_UserName = value;
        }

        public string GetPassword() {
            return m_Password;
        }

        public void SetPassword(string value) {
            m_Password = value;
        }

        public System.Func<string, string, bool> GetValidator() {
            return m_Validator;
        }

        public void SetValidator(System.Func<string, string, bool> value) {
            m_Validator = value;
        }

        protected override void OnLoad(System.EventArgs e) {
            base.OnLoad(e);
            this.m_KryptonTextBox_UserName.Text = GetUserName();
            this.m_KryptonTextBox_Password.Text = GetPassword();
        }

        private void btn_Save_Click(object sender, System.EventArgs e) {
            SetUserName(this.m_KryptonTextBox_UserName.Text);
            SetPassword(this.m_KryptonTextBox_Password.Text);
            if (GetValidator().Invoke(GetUserName(), GetPassword())) {
                DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        private void btn_Cancel_Click(object sender, System.EventArgs e) {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CredentialsDialog));

            this.m_TableLayoutPanel_Main = new App.Filtering.BufferedTableLayoutPanel ();

            this.m_KryptonPanel_Form = new ComponentFactory.Krypton.Toolkit.KryptonPanel ();
            this.m_TableLayoutPanel_Form = new App.Filtering.BufferedTableLayoutPanel ();
            this.LBL_AVLAN = new ComponentFactory.Krypton.Toolkit.KryptonLabel ();
            this.m_Panel_Form = new System.Windows.Forms.Panel ();
            this.lbl_Header = new ComponentFactory.Krypton.Toolkit.KryptonLabel ();
            this.m_TableLayoutPanel_AVLAN = new App.Filtering.BufferedTableLayoutPanel ();
            this.lbl_UserName = new ComponentFactory.Krypton.Toolkit.KryptonLabel ();
            this.m_KryptonTextBox_UserName = new ComponentFactory.Krypton.Toolkit.KryptonTextBox ();
            this.lbl_Password = new ComponentFactory.Krypton.Toolkit.KryptonLabel ();
            this.m_KryptonTextBox_Password = new ComponentFactory.Krypton.Toolkit.KryptonTextBox ();

            this.m_KryptonPanel_VerticalSpacer1 = new ComponentFactory.Krypton.Toolkit.KryptonPanel ();

            this.m_KryptonPanel_Buttons = new ComponentFactory.Krypton.Toolkit.KryptonPanel ();
            this.m_TableLayoutPanel_Buttons = new App.Filtering.BufferedTableLayoutPanel ();
            this.btn_Save = new ComponentFactory.Krypton.Toolkit.KryptonButton ();
            this.btn_Cancel = new ComponentFactory.Krypton.Toolkit.KryptonButton ();

            this.m_TableLayoutPanel_Main.SuspendLayout();
                ((System.ComponentModel.ISupportInitialize)(this.m_KryptonPanel_Form)).BeginInit();
                this.m_KryptonPanel_Form.SuspendLayout();
                this.m_TableLayoutPanel_Form.SuspendLayout();
                this.m_Panel_Form.SuspendLayout();
                    this.m_TableLayoutPanel_AVLAN.SuspendLayout();
                ((System.ComponentModel.ISupportInitialize)(this.m_KryptonPanel_VerticalSpacer1)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.m_KryptonPanel_Buttons)).BeginInit();
                this.m_KryptonPanel_Buttons.SuspendLayout();
                    this.m_TableLayoutPanel_Buttons.SuspendLayout();
            this.SuspendLayout();

            this.m_TableLayoutPanel_Main.AutoSize = true;
            this.m_TableLayoutPanel_Main.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_TableLayoutPanel_Main.ColumnCount = 1;
            this.m_TableLayoutPanel_Main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_TableLayoutPanel_Main.Controls.Add(this.m_KryptonPanel_Form, 0, 0);
            this.m_TableLayoutPanel_Main.Controls.Add(this.m_KryptonPanel_VerticalSpacer1, 0, 1);
            this.m_TableLayoutPanel_Main.Controls.Add(this.m_KryptonPanel_Buttons, 0, 2);
            this.m_TableLayoutPanel_Main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_TableLayoutPanel_Main.Location = new System.Drawing.Point(0, 0);
            this.m_TableLayoutPanel_Main.Name = "m_TableLayoutPanel_Main";
            this.m_TableLayoutPanel_Main.RowCount = 3;
            this.m_TableLayoutPanel_Main.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_TableLayoutPanel_Main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 2F));
            this.m_TableLayoutPanel_Main.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_TableLayoutPanel_Main.Size = new System.Drawing.Size(457, 229);
            this.m_TableLayoutPanel_Main.TabIndex = 28;
            
            // m_KryptonPanel_Form
            
            this.m_KryptonPanel_Form.AutoSize = true;
            this.m_KryptonPanel_Form.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_KryptonPanel_Form.Controls.Add(this.m_TableLayoutPanel_Form);
            this.m_KryptonPanel_Form.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_KryptonPanel_Form.Location = new System.Drawing.Point(0, 0);
            this.m_KryptonPanel_Form.Margin = new System.Windows.Forms.Padding(0);
            this.m_KryptonPanel_Form.Name = "m_KryptonPanel_Form";
            this.m_KryptonPanel_Form.Padding = new System.Windows.Forms.Padding(10);
            this.m_KryptonPanel_Form.PanelBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.PanelAlternate;
            this.m_KryptonPanel_Form.Size = new System.Drawing.Size(457, 145);
            this.m_KryptonPanel_Form.TabIndex = 26;
            
            this.m_TableLayoutPanel_Form.AutoSize = true;
            this.m_TableLayoutPanel_Form.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_TableLayoutPanel_Form.BackColor = System.Drawing.Color.Transparent;
            this.m_TableLayoutPanel_Form.ColumnCount = 1;
            this.m_TableLayoutPanel_Form.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_TableLayoutPanel_Form.Controls.Add(this.LBL_AVLAN, 0, 0);
            this.m_TableLayoutPanel_Form.Controls.Add(this.m_Panel_Form, 0, 1);
            this.m_TableLayoutPanel_Form.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_TableLayoutPanel_Form.Location = new System.Drawing.Point(10, 10);
            this.m_TableLayoutPanel_Form.Name = "m_TableLayoutPanel_Form";
            this.m_TableLayoutPanel_Form.RowCount = 2;
            this.m_TableLayoutPanel_Form.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_TableLayoutPanel_Form.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_TableLayoutPanel_Form.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_TableLayoutPanel_Form.Size = new System.Drawing.Size(437, 125);
            this.m_TableLayoutPanel_Form.TabIndex = 27;
            
            this.LBL_AVLAN.Font = new System.Drawing.Font("Arial", 9F);
            this.LBL_AVLAN.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(57)))), ((int)(((byte)(91)))));
            this.LBL_AVLAN.Location = new System.Drawing.Point(6, 6);
            this.LBL_AVLAN.Margin = new System.Windows.Forms.Padding(6);
            this.LBL_AVLAN.Name = "LBL_AVLAN";
            this.LBL_AVLAN.Size = new System.Drawing.Size(425, 52);
            this.LBL_AVLAN.TabIndex = 27;
            this.LBL_AVLAN.Values.Text = resources.GetString("LBL_AVLAN.Values.Text");
            
            this.m_Panel_Form.AutoSize = true;
            this.m_Panel_Form.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_Panel_Form.Controls.Add(this.lbl_Header);
            this.m_Panel_Form.Controls.Add(this.m_TableLayoutPanel_AVLAN);
            this.m_Panel_Form.Location = new System.Drawing.Point(0, 64);
            this.m_Panel_Form.Margin = new System.Windows.Forms.Padding(0);
            this.m_Panel_Form.Name = "m_Panel_Form";
            this.m_Panel_Form.Size = new System.Drawing.Size(398, 61);
            this.m_Panel_Form.TabIndex = 26;
            
            this.lbl_Header.Location = new System.Drawing.Point(214, 6);
            this.lbl_Header.Name = "lbl_Header";
            this.lbl_Header.Size = new System.Drawing.Size(181, 20);
            this.lbl_Header.TabIndex = 26;
            this.lbl_Header.Values.Text = "laertes Pro 3P Credentials";
            
            this.m_TableLayoutPanel_AVLAN.ColumnCount = 2;
            this.m_TableLayoutPanel_AVLAN.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_TableLayoutPanel_AVLAN.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_TableLayoutPanel_AVLAN.Controls.Add(this.lbl_UserName, 0, 0);
            this.m_TableLayoutPanel_AVLAN.Controls.Add(this.m_KryptonTextBox_UserName, 1, 0);
            this.m_TableLayoutPanel_AVLAN.Controls.Add(this.lbl_Password, 0, 1);
            this.m_TableLayoutPanel_AVLAN.Controls.Add(this.m_KryptonTextBox_Password, 1, 1);
            this.m_TableLayoutPanel_AVLAN.Location = new System.Drawing.Point(3, 3);
            this.m_TableLayoutPanel_AVLAN.Name = "m_TableLayoutPanel_AVLAN";
            this.m_TableLayoutPanel_AVLAN.RowCount = 2;
            this.m_TableLayoutPanel_AVLAN.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_TableLayoutPanel_AVLAN.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_TableLayoutPanel_AVLAN.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_TableLayoutPanel_AVLAN.Size = new System.Drawing.Size(208, 55);
            this.m_TableLayoutPanel_AVLAN.TabIndex = 25;
            
            this.lbl_UserName.Location = new System.Drawing.Point(3, 3);
            this.lbl_UserName.Name = "lbl_UserName";
            this.lbl_UserName.Size = new System.Drawing.Size(84, 20);
            this.lbl_UserName.TabIndex = 26;
            this.lbl_UserName.Values.Text = "User Name:";
            
            this.m_KryptonTextBox_UserName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_KryptonTextBox_UserName.Location = new System.Drawing.Point(93, 3);
            this.m_KryptonTextBox_UserName.Name = "m_KryptonTextBox_UserName";
            this.m_KryptonTextBox_UserName.Size = new System.Drawing.Size(112, 20);
            this.m_KryptonTextBox_UserName.TabIndex = 26;
            
            this.lbl_Password.Location = new System.Drawing.Point(3, 29);
            this.lbl_Password.Name = "lbl_Password";
            this.lbl_Password.Size = new System.Drawing.Size(77, 20);
            this.lbl_Password.TabIndex = 26;
            this.lbl_Password.Values.Text = "Password:";
            
            this.m_KryptonTextBox_Password.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_KryptonTextBox_Password.Location = new System.Drawing.Point(93, 29);
            this.m_KryptonTextBox_Password.Name = "m_KryptonTextBox_Password";
            this.m_KryptonTextBox_Password.PasswordChar = '●';
            this.m_KryptonTextBox_Password.Size = new System.Drawing.Size(112, 20);
            this.m_KryptonTextBox_Password.TabIndex = 26;
            this.m_KryptonTextBox_Password.UseSystemPasswordChar = true;
            
            this.m_KryptonPanel_VerticalSpacer1.AutoSize = true;
            this.m_KryptonPanel_VerticalSpacer1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_KryptonPanel_VerticalSpacer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_KryptonPanel_VerticalSpacer1.Location = new System.Drawing.Point(0, 145);
            this.m_KryptonPanel_VerticalSpacer1.Margin = new System.Windows.Forms.Padding(0);
            this.m_KryptonPanel_VerticalSpacer1.Name = "m_KryptonPanel_VerticalSpacer1";
            this.m_KryptonPanel_VerticalSpacer1.PanelBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.ButtonCommand;
            this.m_KryptonPanel_VerticalSpacer1.Size = new System.Drawing.Size(457, 2);
            this.m_KryptonPanel_VerticalSpacer1.TabIndex = 28;
            
            this.m_KryptonPanel_Buttons.AutoSize = true;
            this.m_KryptonPanel_Buttons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_KryptonPanel_Buttons.Controls.Add(this.m_TableLayoutPanel_Buttons);
            this.m_KryptonPanel_Buttons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_KryptonPanel_Buttons.Location = new System.Drawing.Point(0, 147);
            this.m_KryptonPanel_Buttons.Margin = new System.Windows.Forms.Padding(0);
            this.m_KryptonPanel_Buttons.Name = "m_KryptonPanel_Buttons";
            this.m_KryptonPanel_Buttons.Padding = new System.Windows.Forms.Padding(10);
            this.m_KryptonPanel_Buttons.PanelBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.ButtonAlternate;
            this.m_KryptonPanel_Buttons.Size = new System.Drawing.Size(457, 82);
            this.m_KryptonPanel_Buttons.TabIndex = 27;
            
            this.m_TableLayoutPanel_Buttons.AutoSize = true;
            this.m_TableLayoutPanel_Buttons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_TableLayoutPanel_Buttons.BackColor = System.Drawing.Color.Transparent;
            this.m_TableLayoutPanel_Buttons.ColumnCount = 3;
            this.m_TableLayoutPanel_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_TableLayoutPanel_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_TableLayoutPanel_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_TableLayoutPanel_Buttons.Controls.Add(this.btn_Save, 2, 0);
            this.m_TableLayoutPanel_Buttons.Controls.Add(this.btn_Cancel, 1, 0);
            this.m_TableLayoutPanel_Buttons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_TableLayoutPanel_Buttons.Location = new System.Drawing.Point(10, 10);
            this.m_TableLayoutPanel_Buttons.Margin = new System.Windows.Forms.Padding(0);
            this.m_TableLayoutPanel_Buttons.Name = "m_TableLayoutPanel_Buttons";
            this.m_TableLayoutPanel_Buttons.RowCount = 1;
            this.m_TableLayoutPanel_Buttons.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_TableLayoutPanel_Buttons.Size = new System.Drawing.Size(437, 62);
            this.m_TableLayoutPanel_Buttons.TabIndex = 27;
            
            this.btn_Save.AutoSize = true;
            this.btn_Save.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btn_Save.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_Save.Location = new System.Drawing.Point(354, 3);
            this.btn_Save.MinimumSize = new System.Drawing.Size(80, 24);
            this.btn_Save.Name = "btn_Save";
            this.btn_Save.Size = new System.Drawing.Size(80, 24);
            this.btn_Save.TabIndex = 26;
            this.btn_Save.Values.Text = "&Cancel";
            this.btn_Save.Click += new System.EventHandler(this.btn_Cancel_Click);
            
            this.btn_Cancel.AutoSize = true;
            this.btn_Cancel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btn_Cancel.Location = new System.Drawing.Point(268, 3);
            this.btn_Cancel.MinimumSize = new System.Drawing.Size(80, 24);
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.Size = new System.Drawing.Size(80, 24);
            this.btn_Cancel.TabIndex = 27;
            this.btn_Cancel.Values.Text = "&Save";
            this.btn_Cancel.Click += new System.EventHandler(this.btn_Save_Click);
            
            this.AcceptButton = this.btn_Cancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.btn_Save;
            this.ClientSize = new System.Drawing.Size(457, 229);
            this.Controls.Add(this.m_TableLayoutPanel_Main);
            this.Name = "laertesPro3PCredentialsForm";
            this.Text = "Custom Matching XSL";
                
                this.m_TableLayoutPanel_Main.ResumeLayout(false);
                this.m_TableLayoutPanel_Main.PerformLayout();
                    ((System.ComponentModel.ISupportInitialize)(this.m_KryptonPanel_Form)).EndInit();
                    this.m_KryptonPanel_Form.ResumeLayout(false);
                    this.m_KryptonPanel_Form.PerformLayout();
                        this.m_TableLayoutPanel_Form.ResumeLayout(false);
                        this.m_TableLayoutPanel_Form.PerformLayout();
                            this.m_Panel_Form.ResumeLayout(false);
                            this.m_Panel_Form.PerformLayout();
                                this.m_TableLayoutPanel_AVLAN.ResumeLayout(false);
                                this.m_TableLayoutPanel_AVLAN.PerformLayout();
                    ((System.ComponentModel.ISupportInitialize)(this.m_KryptonPanel_VerticalSpacer1)).EndInit();
                    ((System.ComponentModel.ISupportInitialize)(this.m_KryptonPanel_Buttons)).EndInit();
                    this.m_KryptonPanel_Buttons.ResumeLayout(false);
                    this.m_KryptonPanel_Buttons.PerformLayout();
                        this.m_TableLayoutPanel_Buttons.ResumeLayout(false);
                        this.m_TableLayoutPanel_Buttons.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();    
        }

        #endregion
    }
}

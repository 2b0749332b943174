/*
 * Builds a fixed-size activation dialog with two tabs and a module status panel. The Online tab
 * takes a login name and password. The Code tab shows a read-only request code and takes a pasted
 * activation code. The status group has eight numbered rows, each with a name label, a disabled
 * date box, a days label and an icon box. Every control is created in InitializeComponent and then
 * handed out through read-only properties, so outside code reads the inputs, attaches handlers and
 * fills in the status. Only the close button is wired here, and ActivationMode converts between
 * the selected tab and the enum.
 */
namespace Manager
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Manager.Model;

    /// <summary>
    /// WinForms dialog that holds no activation state of its own; the controls themselves are the
    /// only state, and the properties expose them directly.
    /// </summary>
    internal class ActivationView : Form, IActivationView
    {
        private Button buttonActivateOffline;
        private Button buttonActivateOnline;
        private Button buttonActivationPaste;
        private Button buttonClose;
        private Button buttonRequestCopy;
        private CheckBox checkBoxAutoconnect;
        /// <summary>
        /// Owns both ErrorProviders, which are created with this container, so disposing it in
        /// Dispose releases them.
        /// </summary>
        private IContainer components = null;
        private ErrorProvider errorProviderLabelOffline;
        private ErrorProvider errorProviderLabelOnline;
        private GroupBox groupBox1;
        private Label label2;
        private Label label24;
        private Label label27;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private Label label8;
        private Label label9;
        /// <summary>
        /// Status rows share their index: labelModuleN, textBoxModuleN, labelDaysN and pictureBoxN
        /// make up row N, rows 1–4 in the left column and rows 5–8 in the right.
        /// </summary>
        private Label labelDays1;
        private Label labelDays2;
        private Label labelDays3;
        private Label labelDays4;
        private Label labelDays5;
        private Label labelDays6;
        private Label labelDays7;
        private Label labelDays8;
        private Label labelModule1;
        private Label labelModule2;
        private Label labelModule3;
        private Label labelModule4;
        private Label labelModule5;
        private Label labelModule6;
        private Label labelModule7;
        private Label labelModule8;
        private Label labelOfflineInfo;
        private Label labelOnlineInfo;
        private Label labelVersion;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;
        private PictureBox pictureBox3;
        private PictureBox pictureBox4;
        private PictureBox pictureBox5;
        private PictureBox pictureBox6;
        private PictureBox pictureBox7;
        private PictureBox pictureBox8;
        private PictureBox pictureBoxLogo;
        private PictureBox pictureBoxOfflineAKey;
        private PictureBox pictureBoxOfflineLabelInfo;
        private PictureBox pictureBoxOnlineLabelInfo;
        private PictureBox pictureBoxOnlinePassword;
        private PictureBox pictureBoxOnlineUsername;
        private TabControl tabControlActivation;
        private TabPage tabPageOffline;
        private TabPage tabPageOnline;
        private TextBox textBox2;
        private TextBox textBoxActivation;
        private TextBox textBoxModule1;
        private TextBox textBoxModule2;
        private TextBox textBoxModule3;
        private TextBox textBoxModule4;
        private TextBox textBoxModule5;
        private TextBox textBoxModule6;
        private TextBox textBoxModule7;
        private TextBox textBoxModule8;
        private TextBox textBoxPassword;
        private TextBox textBoxRequest;
        private TextBox textBoxUsername;

        /// <summary>
        /// InitializeComponent must run first, because every control field is null until it does.
        /// The checkbox caption set afterwards replaces the one assigned there, so edit that
        /// caption here.
        /// </summary>
        public ActivationView()
        {
            this.InitializeComponent();
            this.checkBoxAutoconnect.Text = "Direkt Verbindung";
        }

        /// <summary>
        /// The only event handler wired in this class; the other buttons are exposed for outside
        /// code to subscribe to.
        /// </summary>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        /// <summary>
        /// Child controls are released by base.Dispose. components is disposed only on explicit
        /// disposal, not when called from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control, then calls SuspendLayout and BeginInit on the containers and
        /// image or provider components. It sets positions and sizes in pixels, many written in hex
        /// (0x10, 0x54 is x 16, y 84), adds the controls to their parents, and finally resumes
        /// layout in the reverse order. Layout is batched so that it runs once at the end instead
        /// of after each property change. The texts assigned here are initial content that outside
        /// code can overwrite through the properties.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ActivationView));
            this.tabControlActivation = new TabControl();
            this.tabPageOnline = new TabPage();
            this.pictureBoxOnlineLabelInfo = new PictureBox();
            this.checkBoxAutoconnect = new CheckBox();
            this.labelOnlineInfo = new Label();
            this.pictureBoxOnlineUsername = new PictureBox();
            this.pictureBoxOnlinePassword = new PictureBox();
            this.buttonActivateOnline = new Button();
            this.textBoxPassword = new TextBox();
            this.label4 = new Label();
            this.label3 = new Label();
            this.textBoxUsername = new TextBox();
            this.tabPageOffline = new TabPage();
            this.pictureBoxOfflineLabelInfo = new PictureBox();
            this.labelOfflineInfo = new Label();
            this.pictureBoxOfflineAKey = new PictureBox();
            this.buttonActivationPaste = new Button();
            this.buttonRequestCopy = new Button();
            this.buttonActivateOffline = new Button();
            this.textBoxActivation = new TextBox();
            this.label6 = new Label();
            this.textBoxRequest = new TextBox();
            this.label5 = new Label();
            this.label2 = new Label();
            this.groupBox1 = new GroupBox();
            this.pictureBox8 = new PictureBox();
            this.pictureBox7 = new PictureBox();
            this.pictureBox6 = new PictureBox();
            this.pictureBox5 = new PictureBox();
            this.pictureBox3 = new PictureBox();
            this.pictureBox1 = new PictureBox();
            this.pictureBox4 = new PictureBox();
            this.label27 = new Label();
            this.pictureBox2 = new PictureBox();
            this.labelDays8 = new Label();
            this.textBoxModule8 = new TextBox();
            this.labelModule8 = new Label();
            this.labelDays7 = new Label();
            this.textBoxModule7 = new TextBox();
            this.labelModule7 = new Label();
            this.labelDays6 = new Label();
            this.textBoxModule6 = new TextBox();
            this.labelModule6 = new Label();
            this.labelDays5 = new Label();
            this.label24 = new Label();
            this.textBoxModule5 = new TextBox();
            this.labelModule5 = new Label();
            this.labelDays4 = new Label();
            this.textBoxModule4 = new TextBox();
            this.labelModule4 = new Label();
            this.labelDays3 = new Label();
            this.textBoxModule3 = new TextBox();
            this.labelModule3 = new Label();
            this.labelDays2 = new Label();
            this.textBoxModule2 = new TextBox();
            this.labelModule2 = new Label();
            this.labelDays1 = new Label();
            this.label9 = new Label();
            this.textBoxModule1 = new TextBox();
            this.label8 = new Label();
            this.labelModule1 = new Label();
            this.buttonClose = new Button();
            this.pictureBoxLogo = new PictureBox();
            this.labelVersion = new Label();
            this.textBox2 = new TextBox();
            this.errorProviderLabelOnline = new ErrorProvider(this.components);
            this.errorProviderLabelOffline = new ErrorProvider(this.components);
            this.tabControlActivation.SuspendLayout();
            this.tabPageOnline.SuspendLayout();
            ((ISupportInitialize)this.pictureBoxOnlineLabelInfo).BeginInit();
            ((ISupportInitialize)this.pictureBoxOnlineUsername).BeginInit();
            ((ISupportInitialize)this.pictureBoxOnlinePassword).BeginInit();
            this.tabPageOffline.SuspendLayout();
            ((ISupportInitialize)this.pictureBoxOfflineLabelInfo).BeginInit();
            ((ISupportInitialize)this.pictureBoxOfflineAKey).BeginInit();
            this.groupBox1.SuspendLayout();
            ((ISupportInitialize)this.pictureBox8).BeginInit();
            ((ISupportInitialize)this.pictureBox7).BeginInit();
            ((ISupportInitialize)this.pictureBox6).BeginInit();
            ((ISupportInitialize)this.pictureBox5).BeginInit();
            ((ISupportInitialize)this.pictureBox3).BeginInit();
            ((ISupportInitialize)this.pictureBox1).BeginInit();
            ((ISupportInitialize)this.pictureBox4).BeginInit();
            ((ISupportInitialize)this.pictureBox2).BeginInit();
            ((ISupportInitialize)this.pictureBoxLogo).BeginInit();
            ((ISupportInitialize)this.errorProviderLabelOnline).BeginInit();
            ((ISupportInitialize)this.errorProviderLabelOffline).BeginInit();
            base.SuspendLayout();
            this.tabControlActivation.Controls.Add(this.tabPageOnline);
            this.tabControlActivation.Controls.Add(this.tabPageOffline);
            this.tabControlActivation.Location = new System.Drawing.Point(0x10, 0x54);
            this.tabControlActivation.Name = "tabControlActivation";
            this.tabControlActivation.SelectedIndex = 0;
            this.tabControlActivation.Size = new System.Drawing.Size(0x263, 200);
            this.tabControlActivation.TabIndex = 0;
            this.tabPageOnline.BackColor = System.Drawing.Color.White;
            this.tabPageOnline.Controls.Add(this.pictureBoxOnlineLabelInfo);
            this.tabPageOnline.Controls.Add(this.checkBoxAutoconnect);
            this.tabPageOnline.Controls.Add(this.labelOnlineInfo);
            this.tabPageOnline.Controls.Add(this.pictureBoxOnlineUsername);
            this.tabPageOnline.Controls.Add(this.pictureBoxOnlinePassword);
            this.tabPageOnline.Controls.Add(this.buttonActivateOnline);
            this.tabPageOnline.Controls.Add(this.textBoxPassword);
            this.tabPageOnline.Controls.Add(this.label4);
            this.tabPageOnline.Controls.Add(this.label3);
            this.tabPageOnline.Controls.Add(this.textBoxUsername);
            this.tabPageOnline.Location = new System.Drawing.Point(4, 0x16);
            this.tabPageOnline.Name = "tabPageOnline";
            this.tabPageOnline.Padding = new Padding(3);
            this.tabPageOnline.Size = new System.Drawing.Size(0x25b, 0xae);
            this.tabPageOnline.TabIndex = 0;
            this.tabPageOnline.Text = "Online";
            this.pictureBoxOnlineLabelInfo.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxOnlineLabelInfo.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBoxOnlineLabelInfo.Location = new System.Drawing.Point(8, 0x8e);
            this.pictureBoxOnlineLabelInfo.Name = "pictureBoxOnlineLabelInfo";
            this.pictureBoxOnlineLabelInfo.Size = new System.Drawing.Size(0x17, 0x17);
            this.pictureBoxOnlineLabelInfo.TabIndex = 0x3e;
            this.pictureBoxOnlineLabelInfo.TabStop = false;
            this.checkBoxAutoconnect.AutoSize = true;
            this.checkBoxAutoconnect.Location = new System.Drawing.Point(100, 0x11);
            this.checkBoxAutoconnect.Name = "checkBoxAutoconnect";
            this.checkBoxAutoconnect.Size = new System.Drawing.Size(0x80, 0x11);
            this.checkBoxAutoconnect.TabIndex = 60;
            this.checkBoxAutoconnect.Text = "Autoconnect on start ";
            this.checkBoxAutoconnect.UseVisualStyleBackColor = true;
            this.labelOnlineInfo.AutoSize = true;
            this.labelOnlineInfo.Location = new System.Drawing.Point(0x25, 0x93);
            this.labelOnlineInfo.Name = "labelOnlineInfo";
            this.labelOnlineInfo.Size = new System.Drawing.Size(0x23, 13);
            this.labelOnlineInfo.TabIndex = 0x3b;
            this.labelOnlineInfo.Text = "label1";
            this.pictureBoxOnlineUsername.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxOnlineUsername.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBoxOnlineUsername.Location = new System.Drawing.Point(0xd8, 40);
            this.pictureBoxOnlineUsername.Name = "pictureBoxOnlineUsername";
            this.pictureBoxOnlineUsername.Size = new System.Drawing.Size(0x17, 0x17);
            this.pictureBoxOnlineUsername.TabIndex = 0x39;
            this.pictureBoxOnlineUsername.TabStop = false;
            this.pictureBoxOnlinePassword.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxOnlinePassword.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBoxOnlinePassword.Location = new System.Drawing.Point(0xd8, 0x44);
            this.pictureBoxOnlinePassword.Name = "pictureBoxOnlinePassword";
            this.pictureBoxOnlinePassword.Size = new System.Drawing.Size(0x17, 0x17);
            this.pictureBoxOnlinePassword.TabIndex = 0x38;
            this.pictureBoxOnlinePassword.TabStop = false;
            this.buttonActivateOnline.Location = new System.Drawing.Point(0x7d, 0x61);
            this.buttonActivateOnline.Name = "buttonActivateOnline";
            this.buttonActivateOnline.Size = new System.Drawing.Size(0x4b, 0x17);
            this.buttonActivateOnline.TabIndex = 7;
            this.buttonActivateOnline.Text = "Aktivierung";
            this.buttonActivateOnline.UseVisualStyleBackColor = true;
            this.textBoxPassword.Font = new Font("Microsoft Sans Serif", 8.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.textBoxPassword.Location = new System.Drawing.Point(100, 0x46);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '#';
            this.textBoxPassword.Size = new System.Drawing.Size(100, 0x15);
            this.textBoxPassword.TabIndex = 4;
            this.textBoxPassword.KeyPress += new KeyPressEventHandler(this.textBoxPassword_KeyPress);
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(0x19, 0x4a);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(0x35, 13);
            this.label4.TabIndex = 3;
            this.label4.Text = "Passwort:";
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(0x19, 0x2b);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(0x3e, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Loginname:";
            this.textBoxUsername.Location = new System.Drawing.Point(100, 40);
            this.textBoxUsername.Name = "textBoxUsername";
            this.textBoxUsername.Size = new System.Drawing.Size(100, 20);
            this.textBoxUsername.TabIndex = 1;
            this.tabPageOffline.BackColor = System.Drawing.Color.White;
            this.tabPageOffline.Controls.Add(this.pictureBoxOfflineLabelInfo);
            this.tabPageOffline.Controls.Add(this.labelOfflineInfo);
            this.tabPageOffline.Controls.Add(this.pictureBoxOfflineAKey);
            this.tabPageOffline.Controls.Add(this.buttonActivationPaste);
            this.tabPageOffline.Controls.Add(this.buttonRequestCopy);
            this.tabPageOffline.Controls.Add(this.buttonActivateOffline);
            this.tabPageOffline.Controls.Add(this.textBoxActivation);
            this.tabPageOffline.Controls.Add(this.label6);
            this.tabPageOffline.Controls.Add(this.textBoxRequest);
            this.tabPageOffline.Controls.Add(this.label5);
            this.tabPageOffline.Controls.Add(this.label2);
            this.tabPageOffline.Location = new System.Drawing.Point(4, 0x16);
            this.tabPageOffline.Name = "tabPageOffline";
            this.tabPageOffline.Padding = new Padding(3);
            this.tabPageOffline.Size = new System.Drawing.Size(0x25b, 0xae);
            this.tabPageOffline.TabIndex = 1;
            this.tabPageOffline.Text = "Code";
            this.pictureBoxOfflineLabelInfo.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxOfflineLabelInfo.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBoxOfflineLabelInfo.Location = new System.Drawing.Point(8, 0x8e);
            this.pictureBoxOfflineLabelInfo.Name = "pictureBoxOfflineLabelInfo";
            this.pictureBoxOfflineLabelInfo.Size = new System.Drawing.Size(0x17, 0x17);
            this.pictureBoxOfflineLabelInfo.TabIndex = 0x3d;
            this.pictureBoxOfflineLabelInfo.TabStop = false;
            this.labelOfflineInfo.AutoSize = true;
            this.labelOfflineInfo.Location = new System.Drawing.Point(0x25, 0x93);
            this.labelOfflineInfo.Name = "labelOfflineInfo";
            this.labelOfflineInfo.Size = new System.Drawing.Size(0x23, 13);
            this.labelOfflineInfo.TabIndex = 60;
            this.labelOfflineInfo.Text = "label1";
            this.pictureBoxOfflineAKey.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxOfflineAKey.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBoxOfflineAKey.Location = new System.Drawing.Point(0x201, 0x5f);
            this.pictureBoxOfflineAKey.Name = "pictureBoxOfflineAKey";
            this.pictureBoxOfflineAKey.Size = new System.Drawing.Size(0x17, 0x17);
            this.pictureBoxOfflineAKey.TabIndex = 0x37;
            this.pictureBoxOfflineAKey.TabStop = false;
            this.buttonActivationPaste.Location = new System.Drawing.Point(0x221, 0x5f);
            this.buttonActivationPaste.Name = "buttonActivationPaste";
            this.buttonActivationPaste.Size = new System.Drawing.Size(50, 0x17);
            this.buttonActivationPaste.TabIndex = 8;
            this.buttonActivationPaste.Text = "Einfügen";
            this.buttonActivationPaste.UseVisualStyleBackColor = true;
            this.buttonRequestCopy.Location = new System.Drawing.Point(0x221, 0x2d);
            this.buttonRequestCopy.Name = "buttonRequestCopy";
            this.buttonRequestCopy.Size = new System.Drawing.Size(50, 0x17);
            this.buttonRequestCopy.TabIndex = 7;
            this.buttonRequestCopy.Text = "Kopieren";
            this.buttonRequestCopy.UseVisualStyleBackColor = true;
            this.buttonActivateOffline.Location = new System.Drawing.Point(0x1b6, 0x7c);
            this.buttonActivateOffline.Name = "buttonActivateOffline";
            this.buttonActivateOffline.Size = new System.Drawing.Size(0x45, 0x17);
            this.buttonActivateOffline.TabIndex = 6;
            this.buttonActivateOffline.Text = "Aktivieren";
            this.buttonActivateOffline.UseVisualStyleBackColor = true;
            this.textBoxActivation.Location = new System.Drawing.Point(0x76, 0x52);
            this.textBoxActivation.Multiline = true;
            this.textBoxActivation.Name = "textBoxActivation";
            this.textBoxActivation.Size = new System.Drawing.Size(0x185, 0x24);
            this.textBoxActivation.TabIndex = 5;
            this.textBoxActivation.Text = "<ACTIVATION_CODE>";
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(15, 0x55);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(0x60, 13);
            this.label6.TabIndex = 4;
            this.label6.Text = "Aktivierungs-Code:";
            this.textBoxRequest.Location = new System.Drawing.Point(0x76, 0x2f);
            this.textBoxRequest.Name = "textBoxRequest";
            this.textBoxRequest.ReadOnly = true;
            this.textBoxRequest.Size = new System.Drawing.Size(0x185, 20);
            this.textBoxRequest.TabIndex = 3;
            this.textBoxRequest.Text = "U041B09460C5D6C79S20716MK30V68BMB0225DD628B85B5FF8";
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(15, 50);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(0x65, 13);
            this.label5.TabIndex = 2;
            this.label5.Text = "Anforderungs-Code:";
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(15, 15);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(0x1c7, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Verwenden Sie diesen Anforderungs-Code um die Freischaltung bei talnorio.de durchzuführen. ";
            this.groupBox1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox1.BackColor = System.Drawing.Color.White;
            this.groupBox1.Controls.Add(this.pictureBox8);
            this.groupBox1.Controls.Add(this.pictureBox7);
            this.groupBox1.Controls.Add(this.pictureBox6);
            this.groupBox1.Controls.Add(this.pictureBox5);
            this.groupBox1.Controls.Add(this.pictureBox3);
            this.groupBox1.Controls.Add(this.pictureBox1);
            this.groupBox1.Controls.Add(this.pictureBox4);
            this.groupBox1.Controls.Add(this.label27);
            this.groupBox1.Controls.Add(this.pictureBox2);
            this.groupBox1.Controls.Add(this.labelDays8);
            this.groupBox1.Controls.Add(this.textBoxModule8);
            this.groupBox1.Controls.Add(this.labelModule8);
            this.groupBox1.Controls.Add(this.labelDays7);
            this.groupBox1.Controls.Add(this.textBoxModule7);
            this.groupBox1.Controls.Add(this.labelModule7);
            this.groupBox1.Controls.Add(this.labelDays6);
            this.groupBox1.Controls.Add(this.textBoxModule6);
            this.groupBox1.Controls.Add(this.labelModule6);
            this.groupBox1.Controls.Add(this.labelDays5);
            this.groupBox1.Controls.Add(this.label24);
            this.groupBox1.Controls.Add(this.textBoxModule5);
            this.groupBox1.Controls.Add(this.labelModule5);
            this.groupBox1.Controls.Add(this.labelDays4);
            this.groupBox1.Controls.Add(this.textBoxModule4);
            this.groupBox1.Controls.Add(this.labelModule4);
            this.groupBox1.Controls.Add(this.labelDays3);
            this.groupBox1.Controls.Add(this.textBoxModule3);
            this.groupBox1.Controls.Add(this.labelModule3);
            this.groupBox1.Controls.Add(this.labelDays2);
            this.groupBox1.Controls.Add(this.textBoxModule2);
            this.groupBox1.Controls.Add(this.labelModule2);
            this.groupBox1.Controls.Add(this.labelDays1);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.textBoxModule1);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.labelModule1);
            this.groupBox1.Location = new System.Drawing.Point(0x10, 0x12f);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(0x25f, 0x9e);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Status der Module";
            this.pictureBox8.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox8.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBox8.Location = new System.Drawing.Point(0x1a8, 0x76);
            this.pictureBox8.Name = "pictureBox8";
            this.pictureBox8.Size = new System.Drawing.Size(0x17, 0x17);
            this.pictureBox8.TabIndex = 0x36;
            this.pictureBox8.TabStop = false;
            this.pictureBox8.Visible = false;
            this.pictureBox7.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox7.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBox7.Location = new System.Drawing.Point(0x1a8, 90);
            this.pictureBox7.Name = "pictureBox7";
            this.pictureBox7.Size = new System.Drawing.Size(0x17, 0x17);
            this.pictureBox7.TabIndex = 0x35;
            this.pictureBox7.TabStop = false;
            this.pictureBox7.Visible = false;
            this.pictureBox6.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox6.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBox6.Location = new System.Drawing.Point(0x1a8, 0x3d);
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.Size = new System.Drawing.Size(0x17, 0x17);
            this.pictureBox6.TabIndex = 0x34;
            this.pictureBox6.TabStop = false;
            this.pictureBox5.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox5.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBox5.Location = new System.Drawing.Point(0x1a8, 0x20);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new System.Drawing.Size(0x17, 0x17);
            this.pictureBox5.TabIndex = 0x33;
            this.pictureBox5.TabStop = false;
            this.pictureBox3.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox3.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBox3.Location = new System.Drawing.Point(0x7b, 90);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(0x17, 0x17);
            this.pictureBox3.TabIndex = 50;
            this.pictureBox3.TabStop = false;
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBox1.Location = new System.Drawing.Point(0x7a, 0x20);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(0x17, 0x17);
            this.pictureBox1.TabIndex = 0x27;
            this.pictureBox1.TabStop = false;
            this.pictureBox4.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox4.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBox4.Location = new System.Drawing.Point(0x7a, 0x77);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(0x17, 0x17);
            this.pictureBox4.TabIndex = 0x2d;
            this.pictureBox4.TabStop = false;
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(450, 14);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(0x47, 13);
            this.label27.TabIndex = 0x27;
            this.label27.Text = "Ablauf-Datum";
            this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox2.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBox2.Location = new System.Drawing.Point(0x7b, 0x3d);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(0x17, 0x17);
            this.pictureBox2.TabIndex = 0x24;
            this.pictureBox2.TabStop = false;
            this.labelDays8.AutoSize = true;
            this.labelDays8.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.labelDays8.Location = new System.Drawing.Point(0x231, 120);
            this.labelDays8.Name = "labelDays8";
            this.labelDays8.Size = new System.Drawing.Size(0x1c, 15);
            this.labelDays8.TabIndex = 0x23;
            this.labelDays8.Text = "171";
            this.textBoxModule8.Enabled = false;
            this.textBoxModule8.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.textBoxModule8.Location = new System.Drawing.Point(0x1c5, 0x77);
            this.textBoxModule8.Name = "textBoxModule8";
            this.textBoxModule8.Size = new System.Drawing.Size(0x4a, 20);
            this.textBoxModule8.TabIndex = 0x22;
            this.textBoxModule8.Text = "22/4/2017";
            this.labelModule8.AutoSize = true;
            this.labelModule8.Location = new System.Drawing.Point(0x163, 0x7a);
            this.labelModule8.Name = "labelModule8";
            this.labelModule8.Size = new System.Drawing.Size(0x34, 13);
            this.labelModule8.TabIndex = 0x20;
            this.labelModule8.Text = "Refurbish";
            this.labelModule8.Visible = false;
            this.labelDays7.AutoSize = true;
            this.labelDays7.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.labelDays7.Location = new System.Drawing.Point(0x231, 0x5b);
            this.labelDays7.Name = "labelDays7";
            this.labelDays7.Size = new System.Drawing.Size(0x1c, 15);
            this.labelDays7.TabIndex = 0x1f;
            this.labelDays7.Text = "171";
            this.textBoxModule7.Enabled = false;
            this.textBoxModule7.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.textBoxModule7.Location = new System.Drawing.Point(0x1c5, 90);
            this.textBoxModule7.Name = "textBoxModule7";
            this.textBoxModule7.Size = new System.Drawing.Size(0x4a, 20);
            this.textBoxModule7.TabIndex = 30;
            this.textBoxModule7.Text = "22/4/2017";
            this.labelModule7.AutoSize = true;
            this.labelModule7.Location = new System.Drawing.Point(0x163, 0x5d);
            this.labelModule7.Name = "labelModule7";
            this.labelModule7.Size = new System.Drawing.Size(0x15, 13);
            this.labelModule7.TabIndex = 0x1c;
            this.labelModule7.Text = "Dc";
            this.labelModule7.Visible = false;
            this.labelDays6.AutoSize = true;
            this.labelDays6.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.labelDays6.Location = new System.Drawing.Point(0x231, 0x3e);
            this.labelDays6.Name = "labelDays6";
            this.labelDays6.Size = new System.Drawing.Size(0x1c, 15);
            this.labelDays6.TabIndex = 0x1b;
            this.labelDays6.Text = "171";
            this.textBoxModule6.Enabled = false;
            this.textBoxModule6.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.textBoxModule6.Location = new System.Drawing.Point(0x1c5, 0x3d);
            this.textBoxModule6.Name = "textBoxModule6";
            this.textBoxModule6.Size = new System.Drawing.Size(0x4a, 20);
            this.textBoxModule6.TabIndex = 0x1a;
            this.textBoxModule6.Text = "22/4/2017";
            this.labelModule6.AutoSize = true;
            this.labelModule6.Location = new System.Drawing.Point(0x163, 0x40);
            this.labelModule6.Name = "labelModule6";
            this.labelModule6.Size = new System.Drawing.Size(0x33, 13);
            this.labelModule6.TabIndex = 0x18;
            this.labelModule6.Text = "Inventary";
            this.labelDays5.AutoSize = true;
            this.labelDays5.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.labelDays5.Location = new System.Drawing.Point(0x231, 0x21);
            this.labelDays5.Name = "labelDays5";
            this.labelDays5.Size = new System.Drawing.Size(0x1c, 15);
            this.labelDays5.TabIndex = 0x17;
            this.labelDays5.Text = "171";
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(0x227, 14);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(0x31, 13);
            this.label24.TabIndex = 0x16;
            this.label24.Text = "in Tagen";
            this.textBoxModule5.Enabled = false;
            this.textBoxModule5.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.textBoxModule5.Location = new System.Drawing.Point(0x1c5, 0x20);
            this.textBoxModule5.Name = "textBoxModule5";
            this.textBoxModule5.Size = new System.Drawing.Size(0x4a, 20);
            this.textBoxModule5.TabIndex = 0x15;
            this.textBoxModule5.Text = "22/4/2017";
            this.labelModule5.AutoSize = true;
            this.labelModule5.Location = new System.Drawing.Point(0x163, 0x23);
            this.labelModule5.Name = "labelModule5";
            this.labelModule5.Size = new System.Drawing.Size(0x36, 13);
            this.labelModule5.TabIndex = 0x12;
            this.labelModule5.Text = "Alkis NAS";
            this.labelDays4.AutoSize = true;
            this.labelDays4.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.labelDays4.Location = new System.Drawing.Point(0x101, 0x7a);
            this.labelDays4.Name = "labelDays4";
            this.labelDays4.Size = new System.Drawing.Size(12, 15);
            this.labelDays4.TabIndex = 0x11;
            this.labelDays4.Text = "*";
            this.textBoxModule4.Enabled = false;
            this.textBoxModule4.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.textBoxModule4.Location = new System.Drawing.Point(0x9b, 0x79);
            this.textBoxModule4.Name = "textBoxModule4";
            this.textBoxModule4.Size = new System.Drawing.Size(0x4a, 20);
            this.textBoxModule4.TabIndex = 0x10;
            this.textBoxModule4.Text = "Expired";
            this.labelModule4.AutoSize = true;
            this.labelModule4.Enabled = false;
            this.labelModule4.Location = new System.Drawing.Point(6, 0x7d);
            this.labelModule4.Name = "labelModule4";
            this.labelModule4.Size = new System.Drawing.Size(0x43, 13);
            this.labelModule4.TabIndex = 14;
            this.labelModule4.Text = "Querschnitte";
            this.labelDays3.AutoSize = true;
            this.labelDays3.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.labelDays3.Location = new System.Drawing.Point(0x101, 0x5d);
            this.labelDays3.Name = "labelDays3";
            this.labelDays3.Size = new System.Drawing.Size(0x1c, 15);
            this.labelDays3.TabIndex = 13;
            this.labelDays3.Text = "171";
            this.textBoxModule3.Enabled = false;
            this.textBoxModule3.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.textBoxModule3.Location = new System.Drawing.Point(0x9b, 0x5c);
            this.textBoxModule3.Name = "textBoxModule3";
            this.textBoxModule3.Size = new System.Drawing.Size(0x4a, 20);
            this.textBoxModule3.TabIndex = 12;
            this.textBoxModule3.Text = "22/4/2017";
            this.labelModule3.AutoSize = true;
            this.labelModule3.Location = new System.Drawing.Point(6, 0x60);
            this.labelModule3.Name = "labelModule3";
            this.labelModule3.Size = new System.Drawing.Size(0x4a, 13);
            this.labelModule3.TabIndex = 10;
            this.labelModule3.Text = "Längenschnitt";
            this.labelDays2.AutoSize = true;
            this.labelDays2.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.labelDays2.Location = new System.Drawing.Point(0x101, 0x40);
            this.labelDays2.Name = "labelDays2";
            this.labelDays2.Size = new System.Drawing.Size(12, 15);
            this.labelDays2.TabIndex = 9;
            this.labelDays2.Text = "*";
            this.textBoxModule2.Enabled = false;
            this.textBoxModule2.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.textBoxModule2.Location = new System.Drawing.Point(0x9b, 0x3f);
            this.textBoxModule2.Name = "textBoxModule2";
            this.textBoxModule2.ReadOnly = true;
            this.textBoxModule2.Size = new System.Drawing.Size(0x4a, 20);
            this.textBoxModule2.TabIndex = 8;
            this.labelModule2.AutoSize = true;
            this.labelModule2.Enabled = false;
            this.labelModule2.Location = new System.Drawing.Point(6, 0x43);
            this.labelModule2.Name = "labelModule2";
            this.labelModule2.Size = new System.Drawing.Size(0x52, 13);
            this.labelModule2.TabIndex = 6;
            this.labelModule2.Text = "Achstrassierung";
            this.labelDays1.AutoSize = true;
            this.labelDays1.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.labelDays1.Location = new System.Drawing.Point(0x101, 0x23);
            this.labelDays1.Name = "labelDays1";
            this.labelDays1.Size = new System.Drawing.Size(0x1c, 15);
            this.labelDays1.TabIndex = 5;
            this.labelDays1.Text = "536";
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(0xf7, 14);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(0x31, 13);
            this.label9.TabIndex = 4;
            this.label9.Text = "in Tagen";
            this.textBoxModule1.Enabled = false;
            this.textBoxModule1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.textBoxModule1.Location = new System.Drawing.Point(0x9b, 0x22);
            this.textBoxModule1.Name = "textBoxModule1";
            this.textBoxModule1.Size = new System.Drawing.Size(0x4a, 20);
            this.textBoxModule1.TabIndex = 3;
            this.textBoxModule1.Text = "22/4/2018";
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(0x98, 14);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(0x47, 13);
            this.label8.TabIndex = 2;
            this.label8.Text = "Ablauf-Datum";
            this.labelModule1.AutoSize = true;
            this.labelModule1.Location = new System.Drawing.Point(6, 0x26);
            this.labelModule1.Name = "labelModule1";
            this.labelModule1.Size = new System.Drawing.Size(0x33, 13);
            this.labelModule1.TabIndex = 0;
            this.labelModule1.Text = "Lageplan";
            this.buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.buttonClose.Location = new System.Drawing.Point(0x220, 0x1da);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(0x4b, 0x17);
            this.buttonClose.TabIndex = 2;
            this.buttonClose.Text = "Schliessen";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new EventHandler(this.buttonClose_Click);
            this.pictureBoxLogo.BackgroundImage = (Image)resources.GetObject("pictureBoxLogo.BackgroundImage");
            this.pictureBoxLogo.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBoxLogo.Location = new System.Drawing.Point(410, 12);
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.Size = new System.Drawing.Size(0xd9, 0x4a);
            this.pictureBoxLogo.TabIndex = 8;
            this.pictureBoxLogo.TabStop = false;
            this.labelVersion.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.labelVersion.AutoSize = true;
            this.labelVersion.Font = new Font("Microsoft Sans Serif", 6.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.labelVersion.Location = new System.Drawing.Point(14, 0x1e8);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(0x1a, 12);
            this.labelVersion.TabIndex = 0x24;
            this.labelVersion.Text = "v 0.0";
            this.textBox2.BackColor = System.Drawing.Color.White;
            this.textBox2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox2.Location = new System.Drawing.Point(0x10, 12);
            this.textBox2.Multiline = true;
            this.textBox2.Name = "textBox2";
            this.textBox2.ReadOnly = true;
            this.textBox2.Size = new System.Drawing.Size(0xa3, 0x42);
            this.textBox2.TabIndex = 0x25;
            this.textBox2.Text = "\r\nWir wünschen Ihnen viel Erfolg. \r\n\r\nDas Team von TALNORIO\r\n\r\n";
            this.errorProviderLabelOnline.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this.errorProviderLabelOnline.ContainerControl = this;
            this.errorProviderLabelOffline.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this.errorProviderLabelOffline.ContainerControl = this;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            base.ClientSize = new System.Drawing.Size(0x27b, 0x1fb);
            base.Controls.Add(this.textBox2);
            base.Controls.Add(this.labelVersion);
            base.Controls.Add(this.pictureBoxLogo);
            base.Controls.Add(this.buttonClose);
            base.Controls.Add(this.groupBox1);
            base.Controls.Add(this.tabControlActivation);
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.Icon = (Icon)resources.GetObject("$this.Icon");
            base.Name = "ActivationView";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "TALNORIO Aktivierung";
            this.tabControlActivation.ResumeLayout(false);
            this.tabPageOnline.ResumeLayout(false);
            this.tabPageOnline.PerformLayout();
            ((ISupportInitialize)this.pictureBoxOnlineLabelInfo).EndInit();
            ((ISupportInitialize)this.pictureBoxOnlineUsername).EndInit();
            ((ISupportInitialize)this.pictureBoxOnlinePassword).EndInit();
            this.tabPageOffline.ResumeLayout(false);
            this.tabPageOffline.PerformLayout();
            ((ISupportInitialize)this.pictureBoxOfflineLabelInfo).EndInit();
            ((ISupportInitialize)this.pictureBoxOfflineAKey).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((ISupportInitialize)this.pictureBox8).EndInit();
            ((ISupportInitialize)this.pictureBox7).EndInit();
            ((ISupportInitialize)this.pictureBox6).EndInit();
            ((ISupportInitialize)this.pictureBox5).EndInit();
            ((ISupportInitialize)this.pictureBox3).EndInit();
            ((ISupportInitialize)this.pictureBox1).EndInit();
            ((ISupportInitialize)this.pictureBox4).EndInit();
            ((ISupportInitialize)this.pictureBox2).EndInit();
            ((ISupportInitialize)this.pictureBoxLogo).EndInit();
            ((ISupportInitialize)this.errorProviderLabelOnline).EndInit();
            ((ISupportInitialize)this.errorProviderLabelOffline).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Subscribed to the password box's KeyPress in InitializeComponent. It does not touch e,
        /// so every key press goes through unchanged.
        /// </summary>
        private void textBoxPassword_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// Maps the tab selection to the enum. The getter returns ONLINE only when the Online tab
        /// is selected; the Code tab, or no selection at all, reads as OFFLINE.
        /// </summary>
        public ActivationMode ActivationMode
        {
            get
            {
                // Compares references to the tab page, so renaming or retitling the tab does not
                // change the result.
                return ((this.tabControlActivation.SelectedTab == this.tabPageOnline) ? ActivationMode.ONLINE : ActivationMode.OFFLINE);
            }
            set
            {
                // Any value other than ONLINE selects the Code tab, so setting OFFLINE, or any
                // other member of the enum, lands there.
                if (value == ActivationMode.ONLINE)
                {
                    this.tabControlActivation.SelectedTab = this.tabPageOnline;
                }
                else
                {
                    this.tabControlActivation.SelectedTab = this.tabPageOffline;
                }
            }
        }

        /// <summary>
        /// Each accessor returns the live control, not a copy. Text, Enabled or event handlers set
        /// by the caller take effect on the dialog immediately.
        /// </summary>
        public Button Button_ActivateOffline
        {
            get
            {
                return this.buttonActivateOffline;
            }
        }

        public Button Button_ActivateOnline
        {
            get
            {
                return this.buttonActivateOnline;
            }
        }

        public Button Button_ActivationPaste
        {
            get
            {
                return this.buttonActivationPaste;
            }
        }

        /// <summary>
        /// This button already closes the form. A Click handler added through this property runs
        /// alongside buttonClose_Click.
        /// </summary>
        public Button Button_Close
        {
            get
            {
                return this.buttonClose;
            }
        }

        public Button Button_RequestCopy
        {
            get
            {
                return this.buttonRequestCopy;
            }
        }

        /// <summary>
        /// The caption the user sees is the one set in the constructor, not the designer text.
        /// </summary>
        public CheckBox CheckBox_Online_Autoconnect
        {
            get
            {
                return this.checkBoxAutoconnect;
            }
        }

        /// <summary>
        /// The provider's ContainerControl is this form and it uses NeverBlink, so an error icon
        /// set on it stays steady.
        /// </summary>
        public ErrorProvider ErrorProvider_Label_OfflineInfo
        {
            get
            {
                return this.errorProviderLabelOffline;
            }
        }

        public ErrorProvider ErrorProvider_Label_OnlineInfo
        {
            get
            {
                return this.errorProviderLabelOnline;
            }
        }

        /// <summary>
        /// Label_DaysModuleN returns labelDaysN for the same N, the days column of status row N.
        /// </summary>
        public Label Label_DaysModule1
        {
            get
            {
                return this.labelDays1;
            }
        }

        public Label Label_DaysModule2
        {
            get
            {
                return this.labelDays2;
            }
        }

        public Label Label_DaysModule3
        {
            get
            {
                return this.labelDays3;
            }
        }

        public Label Label_DaysModule4
        {
            get
            {
                return this.labelDays4;
            }
        }

        public Label Label_DaysModule5
        {
            get
            {
                return this.labelDays5;
            }
        }

        public Label Label_DaysModule6
        {
            get
            {
                return this.labelDays6;
            }
        }

        public Label Label_DaysModule7
        {
            get
            {
                return this.labelDays7;
            }
        }

        public Label Label_DaysModule8
        {
            get
            {
                return this.labelDays8;
            }
        }

        /// <summary>
        /// Label_ModuleN returns labelModuleN. Labels 7 and 8 start hidden, and labels 2 and 4
        /// start disabled, until outside code changes them.
        /// </summary>
        public Label Label_Module1
        {
            get
            {
                return this.labelModule1;
            }
        }

        public Label Label_Module2
        {
            get
            {
                return this.labelModule2;
            }
        }

        public Label Label_Module3
        {
            get
            {
                return this.labelModule3;
            }
        }

        public Label Label_Module4
        {
            get
            {
                return this.labelModule4;
            }
        }

        public Label Label_Module5
        {
            get
            {
                return this.labelModule5;
            }
        }

        public Label Label_Module6
        {
            get
            {
                return this.labelModule6;
            }
        }

        public Label Label_Module7
        {
            get
            {
                return this.labelModule7;
            }
        }

        public Label Label_Module8
        {
            get
            {
                return this.labelModule8;
            }
        }

        public Label Label_OfflineInfo
        {
            get
            {
                return this.labelOfflineInfo;
            }
        }

        public Label Label_OnlineInfo
        {
            get
            {
                return this.labelOnlineInfo;
            }
        }

        public PictureBox PictureBox_LabelOfflineInfo
        {
            get
            {
                return this.pictureBoxOfflineLabelInfo;
            }
        }

        public PictureBox PictureBox_LabelOnlineInfo
        {
            get
            {
                return this.pictureBoxOnlineLabelInfo;
            }
        }

        /// <summary>
        /// PictureBox_ModuleN returns pictureBoxN. Boxes 7 and 8 start with Visible set to false,
        /// matching the hidden labels in those rows.
        /// </summary>
        public PictureBox PictureBox_Module1
        {
            get
            {
                return this.pictureBox1;
            }
        }

        public PictureBox PictureBox_Module2
        {
            get
            {
                return this.pictureBox2;
            }
        }

        public PictureBox PictureBox_Module3
        {
            get
            {
                return this.pictureBox3;
            }
        }

        public PictureBox PictureBox_Module4
        {
            get
            {
                return this.pictureBox4;
            }
        }

        public PictureBox PictureBox_Module5
        {
            get
            {
                return this.pictureBox5;
            }
        }

        public PictureBox PictureBox_Module6
        {
            get
            {
                return this.pictureBox6;
            }
        }

        public PictureBox PictureBox_Module7
        {
            get
            {
                return this.pictureBox7;
            }
        }

        public PictureBox PictureBox_Module8
        {
            get
            {
                return this.pictureBox8;
            }
        }

        /// <summary>
        /// Returns the icon box that sits beside the paste button on the Code tab.
        /// </summary>
        public PictureBox PictureBox_Offline
        {
            get
            {
                return this.pictureBoxOfflineAKey;
            }
        }

        public PictureBox PictureBox_OnlinePassword
        {
            get
            {
                return this.pictureBoxOnlinePassword;
            }
        }

        public PictureBox PictureBox_OnlineUsername
        {
            get
            {
                return this.pictureBoxOnlineUsername;
            }
        }

        /// <summary>
        /// A multiline box on the Code tab that starts with placeholder text, so callers reading it
        /// should not treat it as empty before the user enters a code.
        /// </summary>
        public TextBox TextBox_ActivationKey
        {
            get
            {
                return this.textBoxActivation;
            }
        }

        /// <summary>
        /// The date boxes are disabled, so the user cannot edit them and only code sets their text.
        /// </summary>
        public TextBox TextBox_Module1
        {
            get
            {
                return this.textBoxModule1;
            }
        }

        public TextBox TextBox_Module2
        {
            get
            {
                return this.textBoxModule2;
            }
        }

        public TextBox TextBox_Module3
        {
            get
            {
                return this.textBoxModule3;
            }
        }

        public TextBox TextBox_Module4
        {
            get
            {
                return this.textBoxModule4;
            }
        }

        public TextBox TextBox_Module5
        {
            get
            {
                return this.textBoxModule5;
            }
        }

        public TextBox TextBox_Module6
        {
            get
            {
                return this.textBoxModule6;
            }
        }

        public TextBox TextBox_Module7
        {
            get
            {
                return this.textBoxModule7;
            }
        }

        public TextBox TextBox_Module8
        {
            get
            {
                return this.textBoxModule8;
            }
        }

        /// <summary>
        /// The box masks its input with '#'; Text still returns the plain characters typed.
        /// </summary>
        public TextBox TextBox_Password
        {
            get
            {
                return this.textBoxPassword;
            }
        }

        /// <summary>
        /// The box is read-only, so the request code shown to the user can only be set through this
        /// property.
        /// </summary>
        public TextBox TextBox_RequestKey
        {
            get
            {
                return this.textBoxRequest;
            }
        }

        public TextBox TextBox_Username
        {
            get
            {
                return this.textBoxUsername;
            }
        }

        /// <summary>
        /// Write-only property; the label starts as "v 0.0" until a caller assigns a value.
        /// </summary>
        public string Version
        {
            set
            {
                this.labelVersion.Text = value;
            }
        }
    }
}

/*
 * Edits one pupil held in a DataRow. ShowDialog copies the row's columns into the editors and
 * opens the form modally. Only SaveValues writes back: it stores the trimmed editor values into
 * that same row and then calls Core.UpdateDataStudents. The save button and the print button both
 * go through SaveValues; save then closes with OK, while print leaves the form open. Picking a
 * picture file fills the path box, whose change event reloads the preview.
 */
namespace CALBELIX.Bücherei
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using combit.ListLabel14;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using CALBELIX.Bücherei.Engine;

    /// <summary>
    /// One pupil's fields. "Speichern" writes them to the row and the database; "Ausweis drucken"
    /// saves first and then prints the pupil's card. The caller reads the row back afterwards.
    /// </summary>
    public class FormStudents : Form
    {
        private Label labelNumber;
        private Label labelFirstName;
        private Label labelLastName;
        private Label labelClass;
        private Label labelBirthday;
        private Label labelStreet;
        private Label labelZip;
        private Label labelPhone;
        private Label labelMail;
        private Label labelPicture;
        private TextEdit textFirstName;
        private TextEdit textLastName;
        private ComboBoxEdit comboClass;
        private DateEdit dateBirthday;
        private TextEdit textStreet;
        private TextEdit textZip;
        private TextEdit textCity;
        private TextEdit textPhone;
        private TextEdit textMail;
        private TextEdit textPicture;
        private SimpleButton buttonPicture;
        private PictureEdit pictureEdit;
        private CheckEdit checkTakesPart;
        private CheckEdit checkEntitled;
        private CheckEdit checkSupported;
        private GroupControl groupParents;
        private Label labelParentSalutation;
        private Label labelParentFirstName;
        private Label labelParentLastName;
        private Label labelParentStreet;
        private Label labelParentZip;
        private Label labelParentPhone;
        private Label labelParentMail;
        private TextEdit textParentSalutation;
        private TextEdit textParentFirstName;
        private TextEdit textParentLastName;
        private TextEdit textParentStreet;
        private TextEdit textParentZip;
        private TextEdit textParentCity;
        private TextEdit textParentPhone;
        private TextEdit textParentMail;
        private CheckEdit checkPictureCard;
        private SimpleButton buttonPrint;
        private SimpleButton buttonSave;
        private SimpleButton buttonCancel;
        private OpenFileDialog openFileDialog;
        private PanelControl panelControl1;
        private Container components;
        /// <summary>
        /// Application core given by the caller; this form uses it to prepare the class combo,
        /// store the pupils and print the card.
        /// </summary>
        private Core core;
        /// <summary>
        /// The pupil being edited, set by ShowDialog. SaveValues writes into this same object, so
        /// the caller sees the changes through its own reference even though the ref parameter is
        /// never reassigned.
        /// </summary>
        private DataRow row;

        public FormStudents(Core core)
        {
            this.InitializeComponent();
            this.core = core;
        }

        /// <summary>
        /// Shows the pupil of the row; the row is changed only by "Speichern" or "Ausweis drucken".
        /// </summary>
        public void ShowDialog(ref DataRow row)
        {
            this.row = row;
            this.labelNumber.Text = "Schülernummer: " + row["nummer"].ToString();
            this.textFirstName.Text = row["vorname"].ToString();
            this.textLastName.Text = row["nachname"].ToString();
            // Core prepares the combo before the stored class is put into its text.
            this.core.UpdateItems(this.comboClass, false);
            this.comboClass.Text = row["klasse"].ToString();
            // A null birthday leaves the date editor as it is instead of setting a value.
            if (row["geburtsdatum"] != DBNull.Value)
            {
                this.dateBirthday.DateTime = (DateTime)row["geburtsdatum"];
            }
            this.checkTakesPart.Checked = (bool)row["teilnahme"];
            this.checkEntitled.Checked = (bool)row["leistungsberechtigt"];
            this.checkSupported.Checked = (bool)row["gefördert"];
            this.textStreet.Text = row["strasse"].ToString();
            this.textZip.Text = row["plz"].ToString();
            this.textCity.Text = row["ort"].ToString();
            this.textPhone.Text = row["telefon"].ToString();
            this.textMail.Text = row["email"].ToString();
            this.textPicture.Text = row["bild"].ToString();
            this.textParentSalutation.Text = row["anrede_eltern"].ToString();
            this.textParentFirstName.Text = row["vorname_ezb"].ToString();
            this.textParentLastName.Text = row["nachname_ezb"].ToString();
            this.textParentStreet.Text = row["strasse_ezb"].ToString();
            this.textParentZip.Text = row["plz_ezb"].ToString();
            this.textParentCity.Text = row["ort_ezb"].ToString();
            this.textParentPhone.Text = row["telefon_ezb"].ToString();
            this.textParentMail.Text = row["email_ezb"].ToString();
            // Blocks until the form closes; the result of the base call is not returned here, so
            // the caller reads DialogResult on the form.
            base.ShowDialog();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each BeginInit is paired with an EndInit at the end, and layout is suspended until every
        /// control is placed. AcceptButton makes Enter run Save, and CancelButton makes Escape
        /// close with Cancel without writing the row.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelNumber = new Label();
            this.labelFirstName = new Label();
            this.labelLastName = new Label();
            this.labelClass = new Label();
            this.labelBirthday = new Label();
            this.labelStreet = new Label();
            this.labelZip = new Label();
            this.labelPhone = new Label();
            this.labelMail = new Label();
            this.labelPicture = new Label();
            this.textFirstName = new TextEdit();
            this.textLastName = new TextEdit();
            this.comboClass = new ComboBoxEdit();
            this.dateBirthday = new DateEdit();
            this.textStreet = new TextEdit();
            this.textZip = new TextEdit();
            this.textCity = new TextEdit();
            this.textPhone = new TextEdit();
            this.textMail = new TextEdit();
            this.textPicture = new TextEdit();
            this.buttonPicture = new SimpleButton();
            this.pictureEdit = new PictureEdit();
            this.checkTakesPart = new CheckEdit();
            this.checkEntitled = new CheckEdit();
            this.checkSupported = new CheckEdit();
            this.groupParents = new GroupControl();
            this.labelParentSalutation = new Label();
            this.labelParentFirstName = new Label();
            this.labelParentLastName = new Label();
            this.labelParentStreet = new Label();
            this.labelParentZip = new Label();
            this.labelParentPhone = new Label();
            this.labelParentMail = new Label();
            this.textParentSalutation = new TextEdit();
            this.textParentFirstName = new TextEdit();
            this.textParentLastName = new TextEdit();
            this.textParentStreet = new TextEdit();
            this.textParentZip = new TextEdit();
            this.textParentCity = new TextEdit();
            this.textParentPhone = new TextEdit();
            this.textParentMail = new TextEdit();
            this.checkPictureCard = new CheckEdit();
            this.buttonPrint = new SimpleButton();
            this.buttonSave = new SimpleButton();
            this.buttonCancel = new SimpleButton();
            this.openFileDialog = new OpenFileDialog();
            this.panelControl1 = new PanelControl();
            this.textFirstName.Properties.BeginInit();
            this.textLastName.Properties.BeginInit();
            this.comboClass.Properties.BeginInit();
            this.dateBirthday.Properties.BeginInit();
            this.textStreet.Properties.BeginInit();
            this.textZip.Properties.BeginInit();
            this.textCity.Properties.BeginInit();
            this.textPhone.Properties.BeginInit();
            this.textMail.Properties.BeginInit();
            this.textPicture.Properties.BeginInit();
            this.pictureEdit.Properties.BeginInit();
            this.checkTakesPart.Properties.BeginInit();
            this.checkEntitled.Properties.BeginInit();
            this.checkSupported.Properties.BeginInit();
            this.groupParents.BeginInit();
            this.textParentSalutation.Properties.BeginInit();
            this.textParentFirstName.Properties.BeginInit();
            this.textParentLastName.Properties.BeginInit();
            this.textParentStreet.Properties.BeginInit();
            this.textParentZip.Properties.BeginInit();
            this.textParentCity.Properties.BeginInit();
            this.textParentPhone.Properties.BeginInit();
            this.textParentMail.Properties.BeginInit();
            this.checkPictureCard.Properties.BeginInit();
            this.panelControl1.BeginInit();
            this.groupParents.SuspendLayout();
            base.SuspendLayout();
            this.labelNumber.BackColor = Color.Transparent;
            this.labelNumber.Font = new Font("Tahoma", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.labelNumber.Location = new Point(8, 8);
            this.labelNumber.Name = "labelNumber";
            this.labelNumber.Size = new Size(300, 16);
            this.labelNumber.TabIndex = 0;
            this.labelFirstName.BackColor = Color.Transparent;
            this.labelFirstName.Location = new Point(8, 36);
            this.labelFirstName.Name = "labelFirstName";
            this.labelFirstName.Size = new Size(90, 16);
            this.labelFirstName.Text = "Vorname:";
            this.textFirstName.Location = new Point(100, 34);
            this.textFirstName.Name = "textFirstName";
            this.textFirstName.Properties.MaxLength = 30;
            this.textFirstName.Size = new Size(200, 20);
            this.textFirstName.TabIndex = 1;
            this.labelLastName.BackColor = Color.Transparent;
            this.labelLastName.Location = new Point(8, 62);
            this.labelLastName.Name = "labelLastName";
            this.labelLastName.Size = new Size(90, 16);
            this.labelLastName.Text = "Nachname:";
            this.textLastName.Location = new Point(100, 60);
            this.textLastName.Name = "textLastName";
            this.textLastName.Properties.MaxLength = 30;
            this.textLastName.Size = new Size(200, 20);
            this.textLastName.TabIndex = 2;
            this.labelClass.BackColor = Color.Transparent;
            this.labelClass.Location = new Point(8, 88);
            this.labelClass.Name = "labelClass";
            this.labelClass.Size = new Size(90, 16);
            this.labelClass.Text = "Klasse:";
            this.comboClass.Location = new Point(100, 86);
            this.comboClass.Name = "comboClass";
            this.comboClass.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            this.comboClass.Properties.MaxLength = 50;
            this.comboClass.Size = new Size(100, 20);
            this.comboClass.TabIndex = 3;
            this.labelBirthday.BackColor = Color.Transparent;
            this.labelBirthday.Location = new Point(8, 114);
            this.labelBirthday.Name = "labelBirthday";
            this.labelBirthday.Size = new Size(90, 16);
            this.labelBirthday.Text = "Geburtsdatum:";
            this.dateBirthday.Location = new Point(100, 112);
            this.dateBirthday.Name = "dateBirthday";
            this.dateBirthday.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            this.dateBirthday.Size = new Size(100, 20);
            this.dateBirthday.TabIndex = 4;
            this.labelStreet.BackColor = Color.Transparent;
            this.labelStreet.Location = new Point(8, 140);
            this.labelStreet.Name = "labelStreet";
            this.labelStreet.Size = new Size(90, 16);
            this.labelStreet.Text = "Straße:";
            this.textStreet.Location = new Point(100, 138);
            this.textStreet.Name = "textStreet";
            this.textStreet.Properties.MaxLength = 50;
            this.textStreet.Size = new Size(200, 20);
            this.textStreet.TabIndex = 5;
            this.labelZip.BackColor = Color.Transparent;
            this.labelZip.Location = new Point(8, 166);
            this.labelZip.Name = "labelZip";
            this.labelZip.Size = new Size(90, 16);
            this.labelZip.Text = "PLZ, Ort:";
            this.textZip.Location = new Point(100, 164);
            this.textZip.Name = "textZip";
            this.textZip.Properties.MaxLength = 7;
            this.textZip.Size = new Size(56, 20);
            this.textZip.TabIndex = 6;
            this.textCity.Location = new Point(160, 164);
            this.textCity.Name = "textCity";
            this.textCity.Properties.MaxLength = 30;
            this.textCity.Size = new Size(140, 20);
            this.textCity.TabIndex = 7;
            this.labelPhone.BackColor = Color.Transparent;
            this.labelPhone.Location = new Point(8, 192);
            this.labelPhone.Name = "labelPhone";
            this.labelPhone.Size = new Size(90, 16);
            this.labelPhone.Text = "Telefon:";
            this.textPhone.Location = new Point(100, 190);
            this.textPhone.Name = "textPhone";
            this.textPhone.Properties.MaxLength = 255;
            this.textPhone.Size = new Size(200, 20);
            this.textPhone.TabIndex = 8;
            this.labelMail.BackColor = Color.Transparent;
            this.labelMail.Location = new Point(8, 218);
            this.labelMail.Name = "labelMail";
            this.labelMail.Size = new Size(90, 16);
            this.labelMail.Text = "E-Mail:";
            this.textMail.Location = new Point(100, 216);
            this.textMail.Name = "textMail";
            this.textMail.Properties.MaxLength = 255;
            this.textMail.Size = new Size(200, 20);
            this.textMail.TabIndex = 9;
            this.checkTakesPart.Location = new Point(98, 244);
            this.checkTakesPart.Name = "checkTakesPart";
            this.checkTakesPart.Properties.Caption = "Nimmt an der Ausleihe teil";
            this.checkTakesPart.Size = new Size(200, 19);
            this.checkTakesPart.TabIndex = 10;
            this.checkEntitled.Location = new Point(98, 266);
            this.checkEntitled.Name = "checkEntitled";
            this.checkEntitled.Properties.Caption = "Leistungsberechtigt";
            this.checkEntitled.Size = new Size(200, 19);
            this.checkEntitled.TabIndex = 11;
            this.checkSupported.Location = new Point(98, 288);
            this.checkSupported.Name = "checkSupported";
            this.checkSupported.Properties.Caption = "Gefördert";
            this.checkSupported.Size = new Size(200, 19);
            this.checkSupported.TabIndex = 12;
            this.labelPicture.BackColor = Color.Transparent;
            this.labelPicture.Location = new Point(8, 318);
            this.labelPicture.Name = "labelPicture";
            this.labelPicture.Size = new Size(90, 16);
            this.labelPicture.Text = "Bild:";
            this.textPicture.Location = new Point(100, 316);
            this.textPicture.Name = "textPicture";
            this.textPicture.Properties.MaxLength = 255;
            this.textPicture.Size = new Size(176, 20);
            this.textPicture.TabIndex = 13;
            this.textPicture.EditValueChanged += new EventHandler(this.textPicture_EditValueChanged);
            this.buttonPicture.Location = new Point(280, 315);
            this.buttonPicture.Name = "buttonPicture";
            this.buttonPicture.Size = new Size(20, 22);
            this.buttonPicture.TabIndex = 14;
            this.buttonPicture.Text = "...";
            this.buttonPicture.Click += new EventHandler(this.buttonPicture_Click);
            this.pictureEdit.Location = new Point(100, 342);
            this.pictureEdit.Name = "pictureEdit";
            this.pictureEdit.Properties.ReadOnly = true;
            this.pictureEdit.Properties.SizeMode = PictureSizeMode.Zoom;
            this.pictureEdit.Size = new Size(90, 110);
            this.pictureEdit.TabIndex = 15;
            this.groupParents.Controls.Add(this.labelParentSalutation);
            this.groupParents.Controls.Add(this.textParentSalutation);
            this.groupParents.Controls.Add(this.labelParentFirstName);
            this.groupParents.Controls.Add(this.textParentFirstName);
            this.groupParents.Controls.Add(this.labelParentLastName);
            this.groupParents.Controls.Add(this.textParentLastName);
            this.groupParents.Controls.Add(this.labelParentStreet);
            this.groupParents.Controls.Add(this.textParentStreet);
            this.groupParents.Controls.Add(this.labelParentZip);
            this.groupParents.Controls.Add(this.textParentZip);
            this.groupParents.Controls.Add(this.textParentCity);
            this.groupParents.Controls.Add(this.labelParentPhone);
            this.groupParents.Controls.Add(this.textParentPhone);
            this.groupParents.Controls.Add(this.labelParentMail);
            this.groupParents.Controls.Add(this.textParentMail);
            this.groupParents.Location = new Point(316, 30);
            this.groupParents.Name = "groupParents";
            this.groupParents.Size = new Size(316, 216);
            this.groupParents.TabIndex = 16;
            this.groupParents.Text = "Erziehungsberechtigte";
            this.labelParentSalutation.BackColor = Color.Transparent;
            this.labelParentSalutation.Location = new Point(8, 30);
            this.labelParentSalutation.Name = "labelParentSalutation";
            this.labelParentSalutation.Size = new Size(90, 16);
            this.labelParentSalutation.Text = "Anrede:";
            this.textParentSalutation.Location = new Point(100, 28);
            this.textParentSalutation.Name = "textParentSalutation";
            this.textParentSalutation.Properties.MaxLength = 50;
            this.textParentSalutation.Size = new Size(200, 20);
            this.textParentSalutation.TabIndex = 0;
            this.labelParentFirstName.BackColor = Color.Transparent;
            this.labelParentFirstName.Location = new Point(8, 56);
            this.labelParentFirstName.Name = "labelParentFirstName";
            this.labelParentFirstName.Size = new Size(90, 16);
            this.labelParentFirstName.Text = "Vorname:";
            this.textParentFirstName.Location = new Point(100, 54);
            this.textParentFirstName.Name = "textParentFirstName";
            this.textParentFirstName.Properties.MaxLength = 30;
            this.textParentFirstName.Size = new Size(200, 20);
            this.textParentFirstName.TabIndex = 1;
            this.labelParentLastName.BackColor = Color.Transparent;
            this.labelParentLastName.Location = new Point(8, 82);
            this.labelParentLastName.Name = "labelParentLastName";
            this.labelParentLastName.Size = new Size(90, 16);
            this.labelParentLastName.Text = "Nachname:";
            this.textParentLastName.Location = new Point(100, 80);
            this.textParentLastName.Name = "textParentLastName";
            this.textParentLastName.Properties.MaxLength = 30;
            this.textParentLastName.Size = new Size(200, 20);
            this.textParentLastName.TabIndex = 2;
            this.labelParentStreet.BackColor = Color.Transparent;
            this.labelParentStreet.Location = new Point(8, 108);
            this.labelParentStreet.Name = "labelParentStreet";
            this.labelParentStreet.Size = new Size(90, 16);
            this.labelParentStreet.Text = "Straße:";
            this.textParentStreet.Location = new Point(100, 106);
            this.textParentStreet.Name = "textParentStreet";
            this.textParentStreet.Properties.MaxLength = 50;
            this.textParentStreet.Size = new Size(200, 20);
            this.textParentStreet.TabIndex = 3;
            this.labelParentZip.BackColor = Color.Transparent;
            this.labelParentZip.Location = new Point(8, 134);
            this.labelParentZip.Name = "labelParentZip";
            this.labelParentZip.Size = new Size(90, 16);
            this.labelParentZip.Text = "PLZ, Ort:";
            this.textParentZip.Location = new Point(100, 132);
            this.textParentZip.Name = "textParentZip";
            this.textParentZip.Properties.MaxLength = 7;
            this.textParentZip.Size = new Size(56, 20);
            this.textParentZip.TabIndex = 4;
            this.textParentCity.Location = new Point(160, 132);
            this.textParentCity.Name = "textParentCity";
            this.textParentCity.Properties.MaxLength = 30;
            this.textParentCity.Size = new Size(140, 20);
            this.textParentCity.TabIndex = 5;
            this.labelParentPhone.BackColor = Color.Transparent;
            this.labelParentPhone.Location = new Point(8, 160);
            this.labelParentPhone.Name = "labelParentPhone";
            this.labelParentPhone.Size = new Size(90, 16);
            this.labelParentPhone.Text = "Telefon:";
            this.textParentPhone.Location = new Point(100, 158);
            this.textParentPhone.Name = "textParentPhone";
            this.textParentPhone.Properties.MaxLength = 255;
            this.textParentPhone.Size = new Size(200, 20);
            this.textParentPhone.TabIndex = 6;
            this.labelParentMail.BackColor = Color.Transparent;
            this.labelParentMail.Location = new Point(8, 186);
            this.labelParentMail.Name = "labelParentMail";
            this.labelParentMail.Size = new Size(90, 16);
            this.labelParentMail.Text = "E-Mail:";
            this.textParentMail.Location = new Point(100, 184);
            this.textParentMail.Name = "textParentMail";
            this.textParentMail.Properties.MaxLength = 255;
            this.textParentMail.Size = new Size(200, 20);
            this.textParentMail.TabIndex = 7;
            this.checkPictureCard.Location = new Point(314, 400);
            this.checkPictureCard.Name = "checkPictureCard";
            this.checkPictureCard.Properties.Caption = "Ausweis mit Bild";
            this.checkPictureCard.Size = new Size(150, 19);
            this.checkPictureCard.TabIndex = 17;
            this.buttonPrint.Location = new Point(316, 428);
            this.buttonPrint.Name = "buttonPrint";
            this.buttonPrint.Size = new Size(100, 24);
            this.buttonPrint.TabIndex = 18;
            this.buttonPrint.Text = "Ausweis drucken";
            this.buttonPrint.Click += new EventHandler(this.buttonPrint_Click);
            this.buttonSave.Location = new Point(424, 428);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new Size(100, 24);
            this.buttonSave.TabIndex = 19;
            this.buttonSave.Text = "Speichern";
            this.buttonSave.Click += new EventHandler(this.buttonSave_Click);
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(532, 428);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(100, 24);
            this.buttonCancel.TabIndex = 20;
            this.buttonCancel.Text = "Abbrechen";
            this.openFileDialog.Filter = "Bilder (*.jpg;*.jpeg;*.png;*.bmp;*.gif)|*.jpg;*.jpeg;*.png;*.bmp;*.gif|Alle Dateien (*.*)|*.*";
            this.openFileDialog.Title = "Bild des Schülers auswählen";
            this.panelControl1.Dock = DockStyle.Fill;
            this.panelControl1.Location = new Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new Size(640, 462);
            this.panelControl1.TabIndex = 21;
            base.AcceptButton = this.buttonSave;
            base.CancelButton = this.buttonCancel;
            base.AutoScaleBaseSize = new Size(5, 14);
            base.ClientSize = new Size(640, 462);
            base.Controls.Add(this.labelNumber);
            base.Controls.Add(this.labelFirstName);
            base.Controls.Add(this.textFirstName);
            base.Controls.Add(this.labelLastName);
            base.Controls.Add(this.textLastName);
            base.Controls.Add(this.labelClass);
            base.Controls.Add(this.comboClass);
            base.Controls.Add(this.labelBirthday);
            base.Controls.Add(this.dateBirthday);
            base.Controls.Add(this.labelStreet);
            base.Controls.Add(this.textStreet);
            base.Controls.Add(this.labelZip);
            base.Controls.Add(this.textZip);
            base.Controls.Add(this.textCity);
            base.Controls.Add(this.labelPhone);
            base.Controls.Add(this.textPhone);
            base.Controls.Add(this.labelMail);
            base.Controls.Add(this.textMail);
            base.Controls.Add(this.checkTakesPart);
            base.Controls.Add(this.checkEntitled);
            base.Controls.Add(this.checkSupported);
            base.Controls.Add(this.labelPicture);
            base.Controls.Add(this.textPicture);
            base.Controls.Add(this.buttonPicture);
            base.Controls.Add(this.pictureEdit);
            base.Controls.Add(this.groupParents);
            base.Controls.Add(this.checkPictureCard);
            base.Controls.Add(this.buttonPrint);
            base.Controls.Add(this.buttonSave);
            base.Controls.Add(this.buttonCancel);
            base.Controls.Add(this.panelControl1);
            this.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "FormStudents";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "CALBELIX-Bücherei - Schülerdaten";
            this.textFirstName.Properties.EndInit();
            this.textLastName.Properties.EndInit();
            this.comboClass.Properties.EndInit();
            this.dateBirthday.Properties.EndInit();
            this.textStreet.Properties.EndInit();
            this.textZip.Properties.EndInit();
            this.textCity.Properties.EndInit();
            this.textPhone.Properties.EndInit();
            this.textMail.Properties.EndInit();
            this.textPicture.Properties.EndInit();
            this.pictureEdit.Properties.EndInit();
            this.checkTakesPart.Properties.EndInit();
            this.checkEntitled.Properties.EndInit();
            this.checkSupported.Properties.EndInit();
            this.groupParents.EndInit();
            this.textParentSalutation.Properties.EndInit();
            this.textParentFirstName.Properties.EndInit();
            this.textParentLastName.Properties.EndInit();
            this.textParentStreet.Properties.EndInit();
            this.textParentZip.Properties.EndInit();
            this.textParentCity.Properties.EndInit();
            this.textParentPhone.Properties.EndInit();
            this.textParentMail.Properties.EndInit();
            this.checkPictureCard.Properties.EndInit();
            this.panelControl1.EndInit();
            this.groupParents.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Every text value is trimmed before it is stored, e.g. " Anna " becomes "Anna".
        /// Core.UpdateDataStudents runs only after all columns are set, so it sees the whole edit
        /// at once.
        /// </summary>
        private void SaveValues()
        {
            this.row["vorname"] = this.textFirstName.Text.Trim();
            this.row["nachname"] = this.textLastName.Text.Trim();
            this.row["klasse"] = this.comboClass.Text.Trim();
            // Only the date part is kept, e.g. 03.05.2010 14:20 is stored as 03.05.2010 00:00.
            this.row["geburtsdatum"] = this.dateBirthday.DateTime.Date;
            this.row["teilnahme"] = this.checkTakesPart.Checked;
            this.row["leistungsberechtigt"] = this.checkEntitled.Checked;
            this.row["gefördert"] = this.checkSupported.Checked;
            this.row["strasse"] = this.textStreet.Text.Trim();
            this.row["plz"] = this.textZip.Text.Trim();
            this.row["ort"] = this.textCity.Text.Trim();
            this.row["telefon"] = this.textPhone.Text.Trim();
            this.row["email"] = this.textMail.Text.Trim();
            this.row["bild"] = this.textPicture.Text.Trim();
            this.row["anrede_eltern"] = this.textParentSalutation.Text.Trim();
            this.row["vorname_ezb"] = this.textParentFirstName.Text.Trim();
            this.row["nachname_ezb"] = this.textParentLastName.Text.Trim();
            this.row["strasse_ezb"] = this.textParentStreet.Text.Trim();
            this.row["plz_ezb"] = this.textParentZip.Text.Trim();
            this.row["ort_ezb"] = this.textParentCity.Text.Trim();
            this.row["telefon_ezb"] = this.textParentPhone.Text.Trim();
            this.row["email_ezb"] = this.textParentMail.Text.Trim();
            this.core.UpdateDataStudents();
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            this.SaveValues();
            // OK tells the caller that the row was written.
            base.DialogResult = DialogResult.OK;
            base.Close();
        }

        /// <summary>
        /// Saves first so that the card shows what the editors hold. The form stays open, so after
        /// printing, the row is already saved even if Abbrechen is pressed next.
        /// </summary>
        private void buttonPrint_Click(object sender, EventArgs e)
        {
            this.SaveValues();
            // The pupil is chosen by the "nummer" column, which this form shows but never edits;
            // the checkbox decides whether the card carries the picture.
            this.core.PrintStudentCard(this.Handle, LlPrintMode.Preview, this.row["nummer"].ToString(), this.checkPictureCard.Checked);
        }

        private void buttonPicture_Click(object sender, EventArgs e)
        {
            // Only a confirmed choice replaces the path. Setting the text fires
            // textPicture_EditValueChanged, which refreshes the preview.
            if (this.openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                this.textPicture.Text = this.openFileDialog.FileName;
            }
        }

        /// <summary>
        /// Runs on every change of the path, whether typed, chosen in the dialog or filled by
        /// ShowDialog.
        /// </summary>
        private void textPicture_EditValueChanged(object sender, EventArgs e)
        {
            // A path without a readable picture just shows no picture.
            Image image = null;
            if (File.Exists(this.textPicture.Text))
            {
                // A file that exists but cannot be read as an image leaves image null.
                try { image = Image.FromFile(this.textPicture.Text); } catch { }
            }
            // Null clears the preview, so an invalid path never leaves the previous pupil's
            // picture showing.
            this.pictureEdit.Image = image;
        }
    }
}

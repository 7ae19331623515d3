// Stand-in for List & Label 14's print functions (combit.ListLabel14.ListLabel.Core): a print job
// writes its variables (once a page or label) and its field rows as plain text to
// "<project file>.txt" beside the project file; the preview shows that text in a window.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace combit.ListLabel14 {
    public class LlCore {
        private readonly ListLabel owner;
        private readonly List<int> prohibitedActions = new List<int>();
        private StringBuilder output;
        private string projectFile;
        private LlProject projectType;
        private LlPrintMode printMode;
        private int pages;
        private Form box;
        private Label boxText;

        internal LlCore(ListLabel owner) {
            this.owner = owner;
        }

        internal List<int> ProhibitedActions {
            get { return prohibitedActions; }
        }

        /// <summary>Turns a designer action off; the designer lists the actions turned off.</summary>
        public void LlDesignerProhibitAction(int menuId) {
            if (!prohibitedActions.Contains(menuId)) {
                prohibitedActions.Add(menuId);
            }
        }

        /// <summary>Starts a job on an existing project file and shows the progress box.</summary>
        public void LlPrintWithBoxStart(LlProject project, string fileName, LlPrintMode mode, LlBoxType boxType, IntPtr parent, string title) {
            if (!File.Exists(fileName)) {
                throw new FileNotFoundException("Die Projektdatei wurde nicht gefunden.", fileName);
            }
            projectFile = fileName;
            projectType = project;
            printMode = mode;
            pages = 0;
            output = new StringBuilder();
            output.AppendLine(title);
            output.AppendLine("Projekt: " + Path.GetFileName(fileName));

            box = new Form();
            box.Text = title;
            box.FormBorderStyle = FormBorderStyle.FixedDialog;
            box.ControlBox = false;
            box.ShowInTaskbar = false;
            box.StartPosition = FormStartPosition.CenterScreen;
            box.Size = new Size(360, 140);
            boxText = new Label();
            boxText.Dock = DockStyle.Fill;
            box.Controls.Add(boxText);
            box.Show();
        }

        /// <summary>The stand-in has one target a mode, so there is nothing to choose; the program's
        /// DefinePrintOptions handler still runs.</summary>
        public void LlPrintOptionsDialog(IntPtr parent, string text) {
            CheckJob();
            owner.OnDefinePrintOptions();
        }

        /// <summary>Export: "PRV" for a preview job, "PRN" for the printer.</summary>
        public string LlPrintGetOptionString(LlPrintOptionString option) {
            CheckJob();
            return printMode == LlPrintMode.Preview ? "PRV" : "PRN";
        }

        public void LlPrintSetBoxText(string text, int percentage) {
            CheckJob();
            boxText.Text = text + "\n" + percentage + " %";
            box.Update();
        }

        public void LlPrintSetProjectParameter(string parameter, string value, LlProjectParameterFlag flag) {
            CheckJob();
            output.AppendLine(parameter + " = " + value);
        }

        /// <summary>Prints the variables: one label, or the head of a new list page.</summary>
        public bool LlPrint() {
            CheckJob();
            pages++;
            output.AppendLine();
            output.AppendLine(string.Format("--- {0} {1} ---", projectType == LlProject.Label ? "Etikett" : "Seite", pages));
            output.AppendLine(owner.Variables.ToText(Environment.NewLine));
            return true;
        }

        /// <summary>Prints one row of fields; 0 as every row fits.</summary>
        public int LlPrintFields() {
            CheckJob();
            output.AppendLine(owner.Fields.ToText("\t"));
            return 0;
        }

        /// <summary>Ends the rows of the list; 0 as no footer needs another page.</summary>
        public int LlPrintFieldsEnd() {
            CheckJob();
            return 0;
        }

        /// <summary>Ends the job: writes "&lt;project file&gt;.txt" and closes the progress box.</summary>
        public void LlPrintEnd(int options) {
            if (output == null) {
                return;
            }
            File.WriteAllText(projectFile + ".txt", output.ToString(), Encoding.UTF8);
            output = null;
            box.Close();
            box.Dispose();
            box = null;
            owner.Variables.Clear();
            owner.Fields.Clear();
        }

        /// <summary>Shows the text of the last job on the project file in a window.</summary>
        public void LlPreviewDisplay(string fileName, string tempPath, IntPtr parent) {
            Form preview = new Form();
            preview.Text = "Vorschau - " + Path.GetFileName(fileName);
            preview.Size = new Size(640, 600);
            preview.StartPosition = FormStartPosition.CenterScreen;
            TextBox text = new TextBox();
            text.Multiline = true;
            text.ReadOnly = true;
            text.ScrollBars = ScrollBars.Both;
            text.Dock = DockStyle.Fill;
            text.Font = new Font(FontFamily.GenericMonospace, 9);
            text.Text = File.ReadAllText(fileName + ".txt").Replace("\r\n", "\n").Replace("\n", "\r\n");
            preview.Controls.Add(text);
            preview.Show();
            text.Select(0, 0);
        }

        /// <summary>The stand-in's preview keeps no files of its own: the text file is the job's
        /// output and stays.</summary>
        public void LlPreviewDeleteFiles(string fileName, string tempPath) {
        }

        private void CheckJob() {
            if (output == null) {
                throw new InvalidOperationException("Es ist kein Druckauftrag gestartet.");
            }
        }
    }
}

// Stand-in for List & Label 14's component (combit.ListLabel14.ListLabel): variables, fields, the
// events that define them and a designer window. Print jobs are in LlCore.cs.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace combit.ListLabel14 {
    public delegate void DefineElementsHandler(object sender, DefineElementsEventArgs e);

    public class DefineElementsEventArgs : EventArgs {
        public bool IsLastRecord { get; set; }
    }

    /// <summary>Thrown when the user cancels a print job.</summary>
    public class LL_User_Aborted_Exception : Exception {
    }

    /// <summary>
    /// Named values in the order of their first Add; a later Add of the same name replaces the value.
    /// </summary>
    public class ElementCollection {
        private readonly List<string> names = new List<string>();
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void Add(string name, object value) {
            if (!values.ContainsKey(name)) {
                names.Add(name);
            }
            values[name] = value;
        }

        public void Clear() {
            names.Clear();
            values.Clear();
        }

        /// <summary>One "name = value" line for each element.</summary>
        public string ToText(string separator) {
            StringBuilder text = new StringBuilder();
            foreach (string name in names) {
                if (text.Length > 0) {
                    text.Append(separator);
                }
                text.Append(name).Append(" = ").Append(Convert.ToString(values[name]));
            }
            return text.ToString();
        }
    }

    public class ListLabel : Component {
        private readonly ElementCollection variables = new ElementCollection();
        private readonly ElementCollection fields = new ElementCollection();
        private readonly LlCore core;

        public ListLabel() {
            core = new LlCore(this);
        }

        public ListLabel(IContainer container) : this() {
            container.Add(this);
        }

        /// <summary>Kept as given; the stand-in checks no licence.</summary>
        public string LicensingInfo { get; set; }

        public ElementCollection Variables {
            get { return variables; }
        }

        public ElementCollection Fields {
            get { return fields; }
        }

        public LlCore Core {
            get { return core; }
        }

        public event DefineElementsHandler DefineVariables;
        public event DefineElementsHandler DefineFields;
        public event EventHandler DefinePrintOptions;

        internal void OnDefinePrintOptions() {
            if (DefinePrintOptions != null) {
                DefinePrintOptions(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Opens the designer on a project file: the variables and fields come from the
        /// DefineVariables and DefineFields events with their sample values; the project text can be
        /// edited and saved (a missing project file is created on saving).
        /// </summary>
        public void Design(string title, LlProject projectType, string fileName, bool showFileSelect) {
            if (showFileSelect) {
                using (OpenFileDialog dialog = new OpenFileDialog()) {
                    dialog.FileName = fileName;
                    dialog.CheckFileExists = false;
                    if (dialog.ShowDialog() != DialogResult.OK) {
                        return;
                    }
                    fileName = dialog.FileName;
                }
            }
            variables.Clear();
            fields.Clear();
            if (DefineVariables != null) {
                DefineVariables(this, new DefineElementsEventArgs());
            }
            if (DefineFields != null) {
                DefineFields(this, new DefineElementsEventArgs());
            }

            Form form = new Form();
            form.Text = title + " - " + Path.GetFileName(fileName);
            form.Size = new Size(640, 480);
            form.StartPosition = FormStartPosition.CenterScreen;
            TextBox project = new TextBox();
            project.Multiline = true;
            project.ScrollBars = ScrollBars.Both;
            project.Dock = DockStyle.Fill;
            project.Text = File.Exists(fileName) ? File.ReadAllText(fileName) : "";
            Label elements = new Label();
            elements.Dock = DockStyle.Top;
            elements.Height = 160;
            elements.Text = (projectType == LlProject.List ? "Liste" : "Etikett") + ": " + fileName
                + "\nVariablen: " + variables.ToText("; ")
                + "\nFelder: " + fields.ToText("; ")
                + "\nGesperrte Designer-Aktionen: " + string.Join(", ", core.ProhibitedActions.ToArray());
            Button save = new Button();
            save.Text = "Speichern";
            save.Dock = DockStyle.Bottom;
            save.Click += delegate {
                File.WriteAllText(fileName, project.Text);
                form.Close();
            };
            form.Controls.Add(project);
            form.Controls.Add(elements);
            form.Controls.Add(save);
            using (form) {
                form.ShowDialog();
            }
            // The sample values are the designer's only: a print job defines its own.
            variables.Clear();
            fields.Clear();
        }
    }
}

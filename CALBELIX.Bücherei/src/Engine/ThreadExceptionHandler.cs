using System.Threading;
using System.Windows.Forms;

namespace CALBELIX.Bücherei.Engine {
    /// <summary>
    /// Shows an error that no handler caught on the UI thread; the program goes on afterwards.
    /// </summary>
    public class ThreadExceptionHandler {
        public void ApplicationThreadException(object sender, ThreadExceptionEventArgs e) {
            MessageBox.Show(
                "Es ist ein Fehler aufgetreten:\n\n" + e.Exception.Message + "\n\nDas Programm wird fortgesetzt.",
                "CALBELIX-Bücherei", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}

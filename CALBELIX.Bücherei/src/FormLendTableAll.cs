using CALBELIX.Bücherei.Engine;

namespace CALBELIX.Bücherei
{
    /// <summary>
    /// Ausleihtabelle des Bücherfensters: alle Ausleihen mit Schüler, Klasse, Buch, Ausleih- und
    /// Rückgabedatum. Das ist die Ausleihtabelle des Hauptfensters ohne den Filter auf überzogene Bücher.
    /// </summary>
    public class FormLendTableAll : FormLendTable
    {
        public FormLendTableAll(Core core) : base(core)
        {
        }

        public new void ShowDialog()
        {
            this.ShowDialog(false);
        }
    }
}

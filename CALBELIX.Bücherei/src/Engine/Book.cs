namespace CALBELIX.Bücherei.Engine {
    /// <summary>
    /// One loan of a pupil: the book number and the loan's dates as text.
    /// </summary>
    public struct Book {
        public string number;
        public string rentDate;
        public string returnDate;
    }
}

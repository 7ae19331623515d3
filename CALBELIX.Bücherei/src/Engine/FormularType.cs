namespace CALBELIX.Bücherei.Engine {
    /// <summary>
    /// The report project the print dialog works on; the "2" forms are the ones with bar codes.
    /// </summary>
    public enum FormularType {
        StudentCard,
        StudentPictureCard,
        BookCard,
        Receipt,
        Receipt2,
        PacketReceipt,
        PacketReceipt2,
        Notification,
        Notification2
    }
}

namespace CALBELIX.Bücherei.Engine {
    /// <summary>
    /// One pupil of a class list. A struct, so two infos of the same pupil are equal as keys.
    /// takesPart = teilnahme, entitled = leistungsberechtigt, supported = gefördert.
    /// </summary>
    public struct StudentInfo {
        public string number;
        public string firstName;
        public string lastName;
        public bool takesPart;
        public bool entitled;
        public bool supported;
    }
}

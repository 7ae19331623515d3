namespace CALBELIX.Bücherei.Engine {
    /// <summary>
    /// One pupil of a class list. A struct, so two infos of the same pupil are equal as keys.
    /// flag1 = teilnahme, flag2 = leistungsberechtigt, flag3 = gefördert.
    /// </summary>
    public struct StudentInfo {
        public string number;
        public string firstName;
        public string lastName;
        public bool flag1;
        public bool flag2;
        public bool flag3;
    }
}

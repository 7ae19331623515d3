// Stand-in for the licence check LittleHelper.Check(school, number, code) of the library program.
// It knows no licence, so every check fails: the program always runs as the demo version.
public static class LittleHelper {
    public static bool Check(string school, string number, string code) {
        return false;
    }
}

/// <summary>
/// Key names for values stored through PrefsTools. App uses the first-install key as a 1/0 flag and
/// the app-entry key as a launch counter.
/// </summary>
public class PrefsConst {
    public static string PREFS_FIRST_INSTALL_KEY = "Prefs_First_Install";
    public static string PREFS_LOGIN_DATA_KEY = "Prefs_UserData";
    public static string PREFS_APP_ENTRY_KEY = "Prefs_App_Entry";
    public static string PREFS_PARTICLE_TOGGLE_KEY = "prefs_particle_toggle_key";
    public static string PREFS_BGM_TOGGLE_KEY = "prefs_bgm_toggle_key";
    public static string PREFS_VIBRATE_TOGGLE_KEY = "prefs_vibrate_toggle_key";
}

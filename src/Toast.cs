/// <summary>
/// A short message to the user; here it goes to the log.
/// </summary>
public class Toast {
    public static void Show(string text) {
        Log.I("Toast: " + text);
    }
}

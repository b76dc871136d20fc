namespace Components.Vibration
{
    /// <summary>
    /// Vibrates the phone through the native bridge; off a phone there is no vibrator and nothing happens.
    /// </summary>
    public static class AndroidVibration
    {
        /// <summary>
        /// The native call takes no duration: the phone vibrates for its own set time.
        /// </summary>
        public static void Vibrate(long milliseconds)
        {
            if (ConstValue.IsNativePlatform())
            {
                NativeBridge.getInstance().createBridge().vibrate();
            }
        }
    }
}

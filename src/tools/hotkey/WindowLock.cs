namespace sytazo.tools.hotkey
{
    /// <summary>
    /// One sytaZo window at a time: set while a screen is open, checked before another one opens
    /// </summary>
    public sealed class WindowLock
    {
        private static readonly WindowLock instance = new WindowLock();

        private WindowLock()
        {
        }

        public static WindowLock GetInstance()
        {
            return instance;
        }

        public bool IsWindowOpened { get; set; }
    }
}

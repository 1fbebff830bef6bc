namespace SymeBex.Helpers
{
    public static class Numbers
    {
        public static double BytesToGB(long bytes) => bytes / 1024d / 1024d / 1024d;

        /// <summary>
        /// Maps value from the range fromMin..fromMax onto toMin..toMax.
        /// </summary>
        public static double ConvertRange(double value, double fromMin, double fromMax, double toMin, double toMax)
            => toMin + (value - fromMin) * (toMax - toMin) / (fromMax - fromMin);
    }
}

namespace DravaFen.Features.Loading
{
    /// <summary>
    /// What the loading screen shows while it keeps a stream alive.
    /// </summary>
    public class LoadingScreenConfiguration
    {
        public string Message { get; set; }

        public static LoadingScreenConfiguration DefaultSettings()
        {
            return new LoadingScreenConfiguration { Message = "Loading..." };
        }
    }
}

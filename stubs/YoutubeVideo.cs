// Stand-in for the YoutubeVideo plug-in (global namespace, as Tutorial.cs names it): gives the
// movie address for a video id, built from the id alone (no network).
public class YoutubeVideo
{
    public static YoutubeVideo Instance { get; } = new YoutubeVideo();

    public string RequestVideo(string videoId, int quality)
    {
        return "https://www.youtube.com/watch?v=" + videoId;
    }
}

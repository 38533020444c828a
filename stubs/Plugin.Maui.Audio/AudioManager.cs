// Stand-in for the Plugin.Maui.Audio package, which is not served here: only the members that the
// app calls. There is no sound device on this machine, so Play plays nothing.
namespace Plugin.Maui.Audio;

public interface IAudioManager
{
    AudioPlayer CreatePlayer(Stream audioStream);
}

public class AudioManager : IAudioManager
{
    public static IAudioManager Current { get; } = new AudioManager();

    public AudioPlayer CreatePlayer(Stream audioStream) => new AudioPlayer();
}

public class AudioPlayer
{
    public void Play()
    {
    }
}

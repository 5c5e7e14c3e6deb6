// Stand-in for Windows.Media.AudioProcessing: the microphone processing mode a capture asks for.
namespace Windows.Media
{
    public enum AudioProcessing { Default }
}

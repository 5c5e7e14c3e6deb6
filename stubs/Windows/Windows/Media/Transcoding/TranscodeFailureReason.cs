// Stand-in for Windows.Media.Transcoding.TranscodeFailureReason: the outcome of a render.
namespace Windows.Media.Transcoding
{
    public enum TranscodeFailureReason
    {
        None,
        Unknown,
        InvalidProfile,
        CodecNotFound
    }
}

// Stand-in for Windows.Media.MediaProperties.VideoEncodingQuality: the output qualities the app names.
namespace Windows.Media.MediaProperties
{
    public enum VideoEncodingQuality { Auto, HD1080p, HD720p, Wvga, Ntsc, Pal, Vga, Qvga }
}

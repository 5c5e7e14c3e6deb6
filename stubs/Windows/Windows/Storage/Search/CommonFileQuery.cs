// Stand-in for Windows.Storage.Search.CommonFileQuery: the one query the code asks a folder for.
namespace Windows.Storage.Search
{
    public enum CommonFileQuery { DefaultQuery }
}

using Windows.Storage.Streams;


namespace WelneVio.Internals.Inputs
{
}

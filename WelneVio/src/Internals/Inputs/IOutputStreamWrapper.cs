namespace WelneVio.Internals.Inputs
{
}

namespace WelneVio.Models.Common
{
}

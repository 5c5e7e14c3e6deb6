namespace WelneVio.Models
{
}

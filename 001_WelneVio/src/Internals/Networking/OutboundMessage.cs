using Newtonsoft.Json;
using System.Net.Http;
using WelneVio.Internals.Queuing.Durability;
using WelneVio.Internals.Storage.Serialization;


namespace WelneVio.Internals.Networking
{
}

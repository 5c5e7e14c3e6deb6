// Stand-in for Windows.Security.ExchangeActiveSyncProvisioning.EasClientDeviceInformation: the
// device's maker, model and SKU, read from this machine's firmware tables where Linux shows them.
using System.IO;

namespace Windows.Security.ExchangeActiveSyncProvisioning
{
    public sealed class EasClientDeviceInformation
    {
        public string SystemManufacturer { get; } = Read("sys_vendor");
        public string SystemProductName { get; } = Read("product_name");
        public string SystemSku { get; } = Read("product_sku");

        static string Read(string name)
        {
            var path = Path.Combine("/sys/class/dmi/id", name);
            try
            {
                return File.Exists(path) ? File.ReadAllText(path).Trim() : string.Empty;
            }
            catch (IOException)
            {
                return string.Empty;
            }
        }
    }
}

using System.IO;

namespace FendeTix.Models
{
    /// <summary>
    /// A licensed product: its CodeMeter product code, its name and the folder it installs to.
    /// </summary>
    public class Product
    {
        public Product(int productCode, string productName, DirectoryInfo installDirectory)
        {
            ProductCode = productCode;
            ProductName = productName;
            InstallDirectory = installDirectory;
        }

        public DirectoryInfo InstallDirectory { get; }

        public bool IsInstalled { get; set; }

        public int ProductCode { get; }

        public string ProductName { get; }
    }
}

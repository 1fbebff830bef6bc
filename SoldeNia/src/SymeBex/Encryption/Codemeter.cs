using System;
using System.Collections.Generic;
using System.Linq;
using WIBUSYSTEMS.CodeMeter;

namespace SymeBex.Encryption
{
    /// <summary>
    /// Reads the licence containers of this computer and the firm codes, product codes and licences in them from
    /// the local CodeMeter runtime. Where the runtime does not answer, there are no containers and no licences.
    /// </summary>
    public class Codemeter
    {
        private readonly Api api = new();

        public IEnumerable<Container> GetContainers()
        {
            return Read(hcmse => ReadAll<CmBoxInfo>(boxes => api.CmGetBoxes(hcmse, CmGetBoxesOption.AllPorts, boxes)))
                   .Select(b => new Container(b)).ToList();
        }

        public IEnumerable<uint> GetFirmCodes(Container container)
        {
            return GetEntries(container, 0).Select(e => e.FirmCode).ToList();
        }

        /// <summary>
        /// The licences of one product of one firm code in a container.
        /// </summary>
        public IEnumerable<ProductLicense> GetLicenses(Container container, uint firmCode, uint productCode)
        {
            return GetEntries(container, firmCode).Where(e => e.ProductCode == productCode).Select(e => new ProductLicense(e)).ToList();
        }

        public IEnumerable<uint> GetProductCodes(Container container)
        {
            return GetEntries(container, 0).Select(e => e.ProductCode).ToList();
        }

        public IEnumerable<uint> GetProductCodes(Container container, uint firmCode)
        {
            return GetEntries(container, firmCode).Select(e => e.ProductCode).ToList();
        }

        /// <summary>
        /// The first CmAct container that holds a firm item, so that licences can be programmed into it; null if
        /// there is none.
        /// </summary>
        public Container GetProgrammableCmActContainer()
        {
            return GetContainers().FirstOrDefault(c => c.IsCmAct && GetFirmCodes(c).Any());
        }

        /// <summary>
        /// The entries (firm items and product items) of a container; firm code 0 reads all firm codes.
        /// </summary>
        private IEnumerable<CmBoxEntry2> GetEntries(Container container, uint firmCode)
        {
            if (container == null)
            {
                return Enumerable.Empty<CmBoxEntry2>();
            }

            var entries = Read(hcmse => ReadAll<CmBoxEntry2>(e => api.CmGetBoxContents2(hcmse, GetBoxContentsOption.AllEntries, firmCode, container.BoxInfo, e)));
            return firmCode == 0 ? entries : entries.Where(e => e.FirmCode == firmCode);
        }

        /// <summary>
        /// Runs a query over a connection to the local CodeMeter runtime; no connection reads nothing.
        /// </summary>
        private T[] Read<T>(Func<HCMSysEntry, T[]> query)
        {
            var hcmse = api.CmAccess2(CmAccessOption.Local, new CmAccess2());
            if (hcmse == null)
            {
                return Array.Empty<T>();
            }

            try
            {
                return query(hcmse);
            }
            finally
            {
                api.CmRelease(hcmse);
            }
        }

        /// <summary>
        /// The runtime returns how many items there are; asks once for the count, then for the items.
        /// </summary>
        private static T[] ReadAll<T>(Func<T[], int> read) where T : new()
        {
            var items = Enumerable.Range(0, read(null)).Select(_ => new T()).ToArray();
            var count = read(items);
            return items.Take(Math.Min(count, items.Length)).ToArray();
        }
    }
}

/*
 * Drives a licence-programming window for CodeMeter containers. It works by building and running
 * command lines for the CodeMeter tools cmu32 and cmboxpgm. The constructor finds those tools,
 * registers the known products, reads the attached containers and subscribes one handler to its
 * own property changes. That handler keeps dependent state in step: file paths, the feature map in
 * its three forms, the product list filtered by firm code, whether generation may run, and the
 * final cmboxpgm command text. Commands launch the tools through Static.ExecuteCommand and judge
 * success from output text or from whether the expected file exists. The request-file flow is a
 * slide sequence tracked by RaCSlideIndex.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using GalaSoft.MvvmLight.CommandWpf;
using FendeTix.Models;
using SymeBex.Encryption;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using SoldeNia.Standard.Extensions;
using Container = SymeBex.Encryption.Container;
using MessageBox = System.Windows.Forms.MessageBox;

namespace FendeTix
{
    public class LicenseVM : ObservableObject
    {
        #region Fields

        /// <summary>
        /// Firm code that is put into FirmCode when a virtual (CmAct) container is selected.
        /// CreateRaCCmd also requires it for such containers, and it is the firm code mapped to
        /// every built-in product except code 1.
        /// </summary>
        private readonly uint cmActFirmCode = 6001885;
        private readonly string CMBOXPGMOLD;
        /// <summary>
        /// The 64-bit DevKit location is checked first; CMBOXPGM_PATH falls back to the older
        /// 32-bit location.
        /// </summary>
        private readonly string CMBOXPGM;
        private readonly string CMBOXPGM_PATH;
        private readonly string CMU32;
        private readonly Codemeter codemeter = new();
        /// <summary>
        /// A DateTimeFormatInfo built with the parameterless constructor is culture-independent, so
        /// the "MMM" part of the trial expiration option always gives English three-letter month
        /// names, whatever the user's locale.
        /// </summary>
        private readonly DateTimeFormatInfo dtf = new();
        private readonly string FSB;
        private bool canAccessFSB;
        private bool canCreateContainer;
        private string cmBoxPgm;
        private RelayCommand copyRaCFileCmd;
        private RelayCommand copyRaCPathCmd;
        private RelayCommand copyRaUFileCmd;
        private RelayCommand copyRaUPathCmd;
        private RelayCommand copyRaUCmdCmd;
        private RelayCommand copyRaCCmdCmd;
        private RelayCommand createRaCCmd;
        private DateTime expiration = DateTime.Now;
        /// <summary>
        /// The feature map is held three ways and kept in step by the property handler. featureMap
        /// is the integer, its low four bits are the channel count, bit 4 is the edge flag, and
        /// featureMapBitwise holds bits 0 to 30 as 0/1 entries.
        /// </summary>
        private int featureMap;
        private int featureMapChannels = 2;
        private bool featureMapEdge = true;
        private bool featureMapShowBits = false;
        private int[] featureMapBitwise;
        private string firmCode;
        private bool generateLicenseCanExecute;
        private RelayCommand generateLicenseCmd;
        private RelayCommand importRaUCmd;
        private string inputRaCPath;
        private bool inputRaUFileExists;
        private string inputRaUPath;
        private bool isGenerating;
        /// <summary>
        /// True programs a connected dongle directly (the -qs option with the dongle serial). False
        /// reads a request file (InputRaCPath) and writes an update file (RaUPath).
        /// </summary>
        private bool isPgmMethodLocal;
        private bool isSdkInstalled;
        private bool isSoldeNiaApplicationInstalled;
        private bool isTrial = false;
        /// <summary>
        /// Starts one year ahead; generation is only allowed while this lies in the future.
        /// </summary>
        private DateTime maintenancePeriod = DateTime.Now.AddYears(1);
        private Product product;
        private DirectoryInfo racDirectory;
        private bool raCFileExists;
        private string racFilename;
        private string racPath;
        private DirectoryInfo rauDirectory;
        private bool raUFileExists;
        private string rauFilename;
        private string rauPath;
        private bool removeExpiry = false;
        private Container selectedContainer;
        private string selectedContainerFirmCodes;
        private string selectedContainerProductCodes;
        private Container selectedDongle;
        private RelayCommand selectRaCDirectoryCmd;
        private RelayCommand selectRaCInputCmd;
        private RelayCommand selectRaUDirectoryCmd;
        private RelayCommand selectRaUInputCmd;
        private RelayCommand<int> setFeatureMapBitCmd;
        private RelayCommand<bool> setPgmMethodCmd;
        private string windowTitle;
        private RelayCommand createContainerCmd;
        /// <summary>
        /// Current step of the request-file slides; RaCSlideNextCmd treats step 2 as the point
        /// where the container has been chosen.
        /// </summary>
        private int racSlideIndex = 0;
        private RelayCommand racSlideNextCmd;
        private RelayCommand racSlidePreviousCmd;
        private RelayCommand<int> racSlideSetCmd;
        private RelayCommand refreshLicenseDetailsCmd;
        #endregion Fields

        /// <summary>
        /// The order matters. The collections and the handler must exist before the file names and
        /// the feature map are set, so that the handler fills RaCPath, RaUPath and the bit array
        /// from those assignments.
        /// </summary>
        public LicenseVM()
        {
            // The CodeMeter runtime's command line tool, and the SDK's licence programmer (64-bit install first,
            // then the older 32-bit one).
            CMU32 = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "CodeMeter", "Runtime", "bin", "cmu32.exe");
            CMBOXPGM = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "CodeMeter", "DevKit", "bin", "cmboxpgm.exe");
            CMBOXPGMOLD = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "CodeMeter", "DevKit", "bin", "cmboxpgm.exe");
            // If neither install exists, the old path is kept anyway, and IsSdkInstalled below
            // reports false.
            CMBOXPGM_PATH = File.Exists(CMBOXPGM) ? CMBOXPGM : CMBOXPGMOLD;
            // Firm code of the Firm Security Box that cmboxpgm needs to sign licences.
            FSB = "10";

            Containers = new List<Container>();
            LicenseDetails = new ObservableCollection<StringTreeViewItem>();
            Products = new List<Product>();
            DisplayProducts = new ObservableCollection<Product>();
            FirmProducts = new Dictionary<Product, string>();
            // 31 entries cover bits 0 to 30; the sign bit of the int is never shown or set.
            FeatureMapBitwise = new int[31];
            // DoNotVerify returns the Documents path even if the folder does not exist yet.
            racDirectory = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify));
            rauDirectory = racDirectory;

            PropertyChanged += LicenseVM_PropertyChanged;

            // Empty names give the dated default file names; the map starts as the channels and edge flag shown.
            RaCFilename = string.Empty;
            RaUFilename = string.Empty;
            // With the defaults of 2 channels and edge on, this is 2 | 16 = 18. The handler then
            // sets entries 1 and 4 of the bit array.
            FeatureMap = FeatureMapChannels | (FeatureMapEdge ? 16 : 0);

            InitializeProducts();
            // SearchForOtherProducts enumerates the root of C:, so it only runs when that drive is
            // present.
            if (Directory.Exists("C:\\"))
            {
                SearchForOtherProducts();
            }

            // True if a built-in product folder exists or the search found any matching folder.
            IsSoldeNiaApplicationInstalled = Products.Any(p => p.IsInstalled);
            IsSdkInstalled = File.Exists(CMBOXPGM_PATH);

            ReadLicenseContainers();
            // Access to the Firm Security Box is assumed when any attached container lists the FSB
            // firm code; the codes are compared as strings.
            CanAccessFSB = Containers.Any(c => codemeter.GetFirmCodes(c).Any(f => f.ToString() == FSB));
            WindowTitle = "FendeTix " + GetType().Assembly.GetName().Version;
        }

        #region Properties

        public bool CanAccessFSB
        {
            get => canAccessFSB;
            set => SetProperty(ref canAccessFSB, value);
        }

        public bool CanCreateContainer
        {
            get => canCreateContainer;
            set => SetProperty(ref canCreateContainer, value);
        }

        public string CmBoxPgm
        {
            get => cmBoxPgm;
            set => SetProperty(ref cmBoxPgm, value);
        }

        public List<Container> Containers { get; }

        public ObservableCollection<StringTreeViewItem> LicenseDetails { get; }

        /// <summary>
        /// Re-reading clears and rebuilds both Containers and the LicenseDetails tree.
        /// </summary>
        public RelayCommand RefreshLicenseDetailsCmd => refreshLicenseDetailsCmd ?? (refreshLicenseDetailsCmd = new RelayCommand(() => { ReadLicenseContainers(); }));
        /// <summary>
        /// The copy commands are enabled only after CreateRaCCmd has seen the file appear; any
        /// change to the directory or file name resets RaCFileExists to false.
        /// </summary>
        public RelayCommand CopyRaCFileCmd => copyRaCFileCmd ?? (copyRaCFileCmd = new RelayCommand(() => Static.CopyFileToClipboard(RaCPath), () => RaCFileExists));
        public RelayCommand CopyRaCPathCmd => copyRaCPathCmd ?? (copyRaCPathCmd = new RelayCommand(() => Static.CopyTextToClipboard(RaCPath), () => RaCFileExists));

        public RelayCommand RaCSlideNextCmd => racSlideNextCmd ?? (racSlideNextCmd = new RelayCommand(() =>
        {
            // Before leaving step 2 with a virtual container selected, the fixed firm code is
            // filled in, because CreateRaCCmd cannot run for such a container with any other firm
            // code.
            if (RaCSlideIndex == 2 && SelectedContainer.IsCmAct)
            {
                FirmCode = cmActFirmCode.ToString();
            }

            RaCSlideIndex++;
        }));

        public RelayCommand RaCSlidePreviousCmd => racSlidePreviousCmd ?? (racSlidePreviousCmd = new RelayCommand(() => RaCSlideIndex--));

        public RelayCommand<int> RaCSlideSetCmd => racSlideSetCmd ?? (racSlideSetCmd = new RelayCommand<int>(i => RaCSlideIndex = i));

        public RelayCommand CopyRaUFileCmd => copyRaUFileCmd ?? (copyRaUFileCmd = new RelayCommand(() => Static.CopyFileToClipboard(RaUPath), () => RaUFileExists));
        public RelayCommand CopyRaUPathCmd => copyRaUPathCmd ?? (copyRaUPathCmd = new RelayCommand(() => Static.CopyTextToClipboard(RaUPath), () => RaUFileExists));

        public RelayCommand CopyRaUCmdCmd => copyRaUCmdCmd ?? (copyRaUCmdCmd = new RelayCommand(() => Static.CopyTextToClipboard(CmBoxPgm)));
        /// <summary>
        /// Puts on the clipboard the same cmu32 command line that CreateRaCCmd runs, so the request
        /// can be created by hand.
        /// </summary>
        public RelayCommand CopyRaCCmdCmd => copyRaCCmdCmd ?? (copyRaCCmdCmd = new RelayCommand(() => Static.CopyTextToClipboard($"\"{CMU32}\" --context {FirmCode} --serial {SelectedContainer.SerialNumber} --file \"{RaCPath}\"")));

        public RelayCommand CreateRaCCmd => createRaCCmd ?? (createRaCCmd = new RelayCommand(() =>
        {
            // Success is judged by whether the request file now exists at RaCPath, not by the
            // tool's output.
            Static.ExecuteCommand($"\"{CMU32}\" --context {FirmCode} --serial {SelectedContainer.SerialNumber} --file \"{RaCPath}\"");
            RaCFileExists = File.Exists(RaCPath);

            if (RaCFileExists)
            {
                RaCSlideIndex++;
            }
            else
            {
                MessageBox.Show("Creating RaC file " + (RaCFileExists ? "succeeded" : "failed"));
            }

        }, () => SelectedContainer != null && (RaCDirectory?.Exists ?? false) && RaCFilename.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                     && (!SelectedContainer.IsCmAct || FirmCode == cmActFirmCode.ToString())));

        /// <summary>
        /// Imports a licence information file from the LicenseFiles folder of the preferred
        /// installed product. The VM variant is used when running in a virtual machine. The
        /// container list is re-read when the import reports success.
        /// </summary>
        public RelayCommand CreateContainerCmd => createContainerCmd ?? (createContainerCmd = new RelayCommand(() =>
        {
            // The canExecute check ensures an installed product exists, so the null-conditional
            // only matters if the command is run while that check fails.
            var path = GetFirstInstalledProduct()?.InstallDirectory.FullName + "\\LicenseFiles";
            var result = string.Empty;
            // When the folder is missing nothing is run; result stays empty, the success test
            // below fails and the error box is shown.
            if (Directory.Exists(path))
            {
                if (IsThisAVirtualMachine())
                {
                    result = Static.ExecuteCommand($"\"{CMU32}\" --import --file \"{path}\\{"SoldeNia_CmAct_VM.WibuCmLIF"}\"");
                }
                else
                {
                    result = Static.ExecuteCommand($"\"{CMU32}\" --import --file \"{path}\\{"SoldeNia_CmAct.WibuCmLIF"}\"");
                }
            }

            // Both conditions are required. For example, output holding "successful" and "Serial
            // number 3-1234567" passes, while "successful" alone does not.
            var match = Regex.Match(result, @"Serial number (\d+\-\d+)");
            if (result.Contains("successful") && match.Success)
            {
                ReadLicenseContainers();
            }
            else
            {
                MessageBox.Show("Failed to create license container");
            }
        }, () => IsSoldeNiaApplicationInstalled && GetFirstInstalledProduct() != null));

        /// <summary>
        /// Non-CmAct containers only; a new list is made on each ReadLicenseContainers call.
        /// </summary>
        public List<Container> Dongles { get; private set; }

        public DateTime Expiration
        {
            get => expiration;
            set => SetProperty(ref expiration, value);
        }

        public int FeatureMap
        {
            get => featureMap;
            set => SetProperty(ref featureMap, value);
        }

        public int FeatureMapChannels
        {
            get => featureMapChannels;
            // Clamped to 0..15 so the count fits the four low bits of the feature map; for
            // example, 20 is stored as 15 and -3 as 0.
            set => SetProperty(ref featureMapChannels, Math.Min(Math.Max(value, 0), 15));
        }

        public bool FeatureMapEdge
        {
            get => featureMapEdge;
            set => SetProperty(ref featureMapEdge, value);
        }

        public bool FeatureMapShowBits
        {
            get => featureMapShowBits;
            set => SetProperty(ref featureMapShowBits, value);
        }

        public int[] FeatureMapBitwise
        {
            get => featureMapBitwise;
            set => SetProperty(ref featureMapBitwise, value);
        }

        public string FirmCode
        {
            get => firmCode;
            set => SetProperty(ref firmCode, value);
        }

        /// <summary>
        /// Set only by the property handler path (SetGenerateLicenseCanExecute), never directly
        /// from the view.
        /// </summary>
        public bool GenerateLicenseCanExecute
        {
            get => generateLicenseCanExecute;
            private set => SetProperty(ref generateLicenseCanExecute, value);
        }

        /// <summary>
        /// Runs the prepared cmboxpgm command on a background task. IsGenerating is set first so
        /// the handler disables the command at once.
        /// </summary>
        public RelayCommand GenerateLicenseCmd => generateLicenseCmd ?? (generateLicenseCmd = new RelayCommand(() =>
                                                                   {
                                                                       IsGenerating = true;
                                                                       Task.Run(() =>
                                                                       {
                                                                           // CmBoxPgm is the command text the property handler
                                                                           // last assembled, so it reflects the options as they
                                                                           // stood when the command was started.
                                                                           var cmboxpgmResult = Static.ExecuteCommand(CmBoxPgm);

                                                                           if (!IsPgmMethodLocal)
                                                                           {
                                                                               // In request/update mode success is judged by the
                                                                               // update file existing. On failure, the relevant
                                                                               // part of the tool output is shown, with a known
                                                                               // error translated.
                                                                               RaUFileExists = File.Exists(RaUPath);
                                                                               MessageBox.Show("License " +
                                                                                         (RaUFileExists
                                                                                             ? @"generated."
                                                                                             : "generation failed.\n" + GetErrorDescription(DecodeCmBoxPgmOutput(
                                                                                                           cmboxpgmResult))));
                                                                           }
                                                                           else
                                                                           {
                                                                               MessageBox.Show(@"License generated.");
                                                                           }

                                                                           // Clearing the dongle and the input path raises
                                                                           // property changes, so the handler rebuilds the
                                                                           // command text and requires fresh input before the
                                                                           // next run.
                                                                           IsGenerating = false;
                                                                           SelectedDongle = null;
                                                                           InputRaCPath = string.Empty;
                                                                           SetGenerateLicenseCanExecute();
                                                                       });
                                                                   }, () => GenerateLicenseCanExecute));

        public RelayCommand ImportRaUCmd => importRaUCmd ?? (importRaUCmd = new RelayCommand(() =>
        {
            // Success is judged only by whether the cmu32 output contains "successful update".
            var result = Static.ExecuteCommand($"\"{CMU32}\" --import --file \"{InputRaUPath}\"");
            MessageBox.Show(@"Importing licenses " + (result.Contains("successful update") ? @"succeeded" : @"failed"));
        }, () => InputRaUFileExists));
        public string InputRaCPath
        {
            get => inputRaCPath;
            set => SetProperty(ref inputRaCPath, value);
        }

        public bool InputRaUFileExists
        {
            get => inputRaUFileExists;
            set => SetProperty(ref inputRaUFileExists, value);
        }

        public string InputRaUPath
        {
            get => inputRaUPath;
            set => SetProperty(ref inputRaUPath, value);
        }

        public bool IsGenerating
        {
            get => isGenerating;
            set => SetProperty(ref isGenerating, value);
        }

        public bool IsPgmMethodLocal
        {
            get => isPgmMethodLocal;
            set => SetProperty(ref isPgmMethodLocal, value);
        }

        public bool IsSdkInstalled
        {
            get => isSdkInstalled;
            set => SetProperty(ref isSdkInstalled, value);
        }

        public bool IsSoldeNiaApplicationInstalled
        {
            get => isSoldeNiaApplicationInstalled;
            set => SetProperty(ref isSoldeNiaApplicationInstalled, value);
        }

        public bool IsTrial
        {
            get => isTrial;
            set => SetProperty(ref isTrial, value);
        }

        public DateTime MaintenancePeriod
        {
            get => maintenancePeriod;
            set => SetProperty(ref maintenancePeriod, value);
        }

        public Product Product
        {
            get => product;
            set => SetProperty(ref product, value);
        }

        /// <summary>
        /// List of products, marked as installed (true/false)
        /// </summary>
        public List<Product> Products { get; }
        public ObservableCollection<Product> DisplayProducts { get; }
        public Dictionary<Product, string> FirmProducts { get; }

        public DirectoryInfo RaCDirectory
        {
            get => racDirectory;
            set => SetProperty(ref racDirectory, value);
        }

        public bool RaCFileExists
        {
            get => raCFileExists;
            set => SetProperty(ref raCFileExists, value);
        }

        public string RaCFilename
        {
            get => racFilename;
            set => SetProperty(ref racFilename, value);
        }

        public string RaCPath
        {
            get => racPath;
            set => SetProperty(ref racPath, value);
        }

        public int RaCSlideIndex
        {
            get => racSlideIndex;
            set => SetProperty(ref racSlideIndex, value);
        }

        public DirectoryInfo RaUDirectory
        {
            get => rauDirectory;
            set => SetProperty(ref rauDirectory, value);
        }

        public bool RaUFileExists
        {
            get => raUFileExists;
            set => SetProperty(ref raUFileExists, value);
        }

        public string RaUFilename
        {
            get => rauFilename;
            set => SetProperty(ref rauFilename, value);
        }

        public string RaUPath
        {
            get => rauPath;
            set => SetProperty(ref rauPath, value);
        }

        public bool RemoveExpiry
        {
            get => removeExpiry;
            set => SetProperty(ref removeExpiry, value);
        }

        /// <summary>
        /// Selecting a container makes the handler fill SelectedContainerFirmCodes and
        /// SelectedContainerProductCodes.
        /// </summary>
        public Container SelectedContainer
        {
            get => selectedContainer;
            set => SetProperty(ref selectedContainer, value);
        }

        public string SelectedContainerFirmCodes
        {
            get => selectedContainerFirmCodes;
            set => SetProperty(ref selectedContainerFirmCodes, value);
        }

        public string SelectedContainerProductCodes
        {
            get => selectedContainerProductCodes;
            set => SetProperty(ref selectedContainerProductCodes, value);
        }

        public Container SelectedDongle
        {
            get => selectedDongle;
            set => SetProperty(ref selectedDongle, value);
        }

        public RelayCommand SelectRaCDirectoryCmd => selectRaCDirectoryCmd ?? (selectRaCDirectoryCmd = new RelayCommand(() =>
                                                       {
                                                           var directoryPath = Static.SelectFolder(RaCDirectory.FullName);
                                                           // An empty or null result, such as from a cancelled
                                                           // dialog, leaves the current directory unchanged.
                                                           if (!string.IsNullOrEmpty(directoryPath))
                                                           {
                                                               RaCDirectory = new DirectoryInfo(directoryPath);
                                                           }
                                                       }));

        /// <summary>
        /// The chosen path is assigned as returned; generation stays disabled until it names an
        /// existing file.
        /// </summary>
        public RelayCommand SelectRaCInputCmd => selectRaCInputCmd ?? (selectRaCInputCmd = new RelayCommand(() => InputRaCPath = Static.SelectFile(RaCDirectory?.FullName, "WibuCmRaC")));

        public RelayCommand SelectRaUDirectoryCmd => selectRaUDirectoryCmd ?? (selectRaUDirectoryCmd = new RelayCommand(() =>
                                                       {
                                                           var directoryPath = Static.SelectFolder(RaUDirectory.FullName);
                                                           if (!string.IsNullOrEmpty(directoryPath))
                                                           {
                                                               RaUDirectory = new DirectoryInfo(directoryPath);
                                                           }
                                                       }));
        public RelayCommand SelectRaUInputCmd => selectRaUInputCmd ?? (selectRaUInputCmd = new RelayCommand(() => InputRaUPath = Static.SelectFile(RaUDirectory.FullName, "WibuCmRaU")));

        /// <summary>
        /// Toggles entry b between 0 and 1; b must be 0 to 30. Changing an element does not replace
        /// the array, so SetProperty would not fire, and the change is announced by hand. The
        /// handler then rebuilds FeatureMap from the bits.
        /// </summary>
        public RelayCommand<int> SetFeatureMapBitCmd => setFeatureMapBitCmd ?? (setFeatureMapBitCmd = new RelayCommand<int>(b =>
                                                         {
                                                             FeatureMapBitwise[b] = 1 - FeatureMapBitwise[b];
                                                             OnPropertyChanged("FeatureMapBitwise");
                                                         }));

        public RelayCommand<bool> SetPgmMethodCmd => setPgmMethodCmd ?? (setPgmMethodCmd = new RelayCommand<bool>(t => IsPgmMethodLocal = t));

        public string WindowTitle
        {
            get => windowTitle;
            set => SetProperty(ref windowTitle, value);
        }

        #endregion Properties

        /// <summary>
        /// Offers to create a virtual container only when a product is installed and no CmAct
        /// container is attached yet.
        /// </summary>
        public void PromptCreateContainer()
        {
            if (!IsSoldeNiaApplicationInstalled)
            {
                return;
            }

            var cmActs = Containers.Where(c => c.Type == ContainerType.CmAct);
            if (!cmActs.Any())
            {
                if (MessageBox.Show("Do you want to create a virtual license container for this computer?", "License Container", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                {
                    CreateContainerCmd.Execute(null);
                }
            }
        }

        #region Events

        /// <summary>
        /// Registers the six built-in products with codes 1 to 6 and fixed folders. A product
        /// counts as installed when its folder exists.
        /// </summary>
        private void InitializeProducts()
        {
            Products.Add(new Product(1, "SoldeNia DVR+O v6", new DirectoryInfo("C:\\SoldeNia DVRO")));
            Products.Add(new Product(2, "SoldeNia DVR+O", new DirectoryInfo("C:\\SoldeNia DVR+O v7")));
            Products.Add(new Product(3, "SoldeNia Presenter", new DirectoryInfo("C:\\SoldeNia Presenter")));
            Products.Add(new Product(4, "SoldeNia Blackbox", new DirectoryInfo("C:\\SoldeNia Blackbox")));
            Products.Add(new Product(5, "SoldeNia Stream", new DirectoryInfo("C:\\SoldeNia Stream")));
            Products.Add(new Product(6, "SoldeNia DVR+O SCI", new DirectoryInfo("C:\\SoldeNia DVR+O SCI")));

            foreach (var product in Products)
            {
                if (product.InstallDirectory.Exists)
                {
                    product.IsInstalled = true;
                }

                // Product code 1 maps to one firm code and every other built-in product to the
                // CmAct firm code. Products added by SearchForOtherProducts get no entry here, so
                // they never appear in DisplayProducts.
                FirmProducts.Add(product, product.ProductCode == 1 ? "101711" : "6001885");
            }
        }

        /// <summary>
        /// Adds folders directly under C:\ whose name holds "SoldeNia" and that have a LicenseFiles
        /// subfolder. They get codes 1001, 1002 and so on, so they never clash with built-in codes
        /// 1 to 6. A built-in product folder that matches is added a second time with a new code.
        /// </summary>
        private void SearchForOtherProducts()
        {
            // Pre-increment gives the first match code 1001, the second 1002, and so on.
            var number = 0;
            // Only direct subfolders of C: are checked, and the name test is case-sensitive.
            var dirs = new DirectoryInfo("C:\\").GetDirectories().Where(d => d.FullName.Contains("SoldeNia"));
            foreach (var dir in dirs)
            {
                var licenseFilesDir = new DirectoryInfo(Path.Combine(dir.FullName, "LicenseFiles"));
                if (licenseFilesDir.Exists)
                {
                    Products.Add(new Product(++number + 1000, dir.Name, dir)
                    {
                        IsInstalled = true
                    });
                }
            }
        }

        /// <summary>
        /// Setting a property inside this handler raises it again and re-enters the handler.
        /// SetProperty raises only when the value actually changes, which ends the cycles between
        /// FeatureMap, its channels, its edge flag and its bit array.
        /// </summary>
        private void Property_Changed(PropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;

            // Generation is disabled as soon as it starts; the general recomputation below also
            // returns false while IsGenerating holds.
            if (propertyName == "IsGenerating" && IsGenerating)
            {
                GenerateLicenseCanExecute = false;
            }

            if (propertyName == "SelectedContainer")
            {
                // Duplicates are dropped and the codes are joined with ", ". For example, codes
                // 10, 10 and 5 give "10, 5".
                SelectedContainerFirmCodes = codemeter.GetFirmCodes(SelectedContainer).Distinct().Aggregate(new StringBuilder(), (current, next) => current.Append(current.Length == 0 ? "" : ", ").Append(next)).ToString();
                SelectedContainerProductCodes = codemeter.GetProductCodes(SelectedContainer).Distinct().Aggregate(new StringBuilder(), (current, next) => current.Append(current.Length == 0 ? "" : ", ").Append(next)).ToString();
            }

            if (propertyName == "RaCDirectory" || propertyName == "RaCFilename")
            {
                // A name that already ends in the extension is used as is. Otherwise an empty name
                // becomes "LicenseRequest-" plus today's date as yyyyMMdd, anything from the first
                // dot is cut off, and the extension is added. For example, "site.v2.txt" becomes
                // "site.WibuCmRaC".
                if (RaCFilename.EndsWith(".WibuCmRaC"))
                {
                    RaCPath = RaCDirectory.FullName + "\\" + RaCFilename;
                }
                else
                {
                    var raCFilename = RaCFilename;
                    if (string.IsNullOrEmpty(raCFilename))
                    {
                        raCFilename = "LicenseRequest-" + DateTime.Now.ToString("yyyyMMdd");
                    }

                    if (raCFilename.Contains('.'))
                    {
                        raCFilename = raCFilename.Substring(0, raCFilename.IndexOf('.'));
                    }

                    raCFilename += ".WibuCmRaC";
                    RaCPath = RaCDirectory.FullName + "\\" + raCFilename;
                }

                // The file at the new path has not been created by this session, so the copy
                // commands are disabled until CreateRaCCmd runs again.
                RaCFileExists = false;
            }

            if (propertyName == "RaUDirectory" || propertyName == "RaUFilename")
            {
                // Same naming rules as for the request path, with the .WibuCmRaU extension.
                if (RaUFilename.EndsWith(".WibuCmRaU"))
                {
                    RaUPath = RaUDirectory.FullName + "\\" + RaUFilename;
                }
                else
                {
                    var raUFilename = RaUFilename;
                    if (string.IsNullOrEmpty(raUFilename))
                    {
                        raUFilename = "LicenseRequest-" + DateTime.Now.ToString("yyyyMMdd");
                    }

                    if (raUFilename.Contains('.'))
                    {
                        raUFilename = raUFilename.Substring(0, raUFilename.IndexOf('.'));
                    }

                    raUFilename += ".WibuCmRaU";
                    RaUPath = RaUDirectory.FullName + "\\" + raUFilename;
                }

                // GenerateLicenseCmd sets this again after checking for the file once cmboxpgm has
                // run.
                RaUFileExists = false;
            }

            if (propertyName == "Product")
            {
                // Product-specific channel defaults: code 6 always gets 1 channel, and code 2
                // moves a count of 1 up to 6. Each change flows on into FeatureMap.
                if (Product?.ProductCode == 6)
                {
                    FeatureMapChannels = 1;
                }

                if (Product?.ProductCode == 2 && FeatureMapChannels == 1)
                {
                    FeatureMapChannels = 6;
                }
            }

            if (propertyName == "FeatureMap")
            {
                SetFeatureMapBits();
            }

            if (propertyName == "FeatureMapChannels")
            {
                // Keeps every bit above the low four and replaces the channel bits. For example,
                // FeatureMap 18 with 5 channels gives (18 >> 4 << 4) = 16, then 16 | 5 = 21.
                FeatureMap = (FeatureMap >> 4 << 4) | FeatureMapChannels;
            }

            if (propertyName == "FeatureMapEdge")
            {
                // The edge flag lives in bit 4; the array is updated first and the integer is
                // rebuilt from it.
                FeatureMapBitwise[4] = FeatureMapEdge ? 1 : 0;
                SetFeatureMap();
            }

            if (propertyName == "FeatureMapBitwise")
            {
                SetFeatureMap();
            }

            if (propertyName == "FirmCode")
            {
                // The observable product list is brought in line with the products mapped to the
                // chosen firm code; an unknown firm code leaves it empty.
                DisplayProducts.MakeEqualTo(FirmProducts.Where(p => p.Value == FirmCode).Select(p => p.Key));
            }

            // Trial and removing the expiry exclude each other. Turning one on turns the other
            // off, and setting false does not trigger the opposite rule, so this stops after one
            // step.
            if (propertyName == "IsTrial" && IsTrial)
            {
                RemoveExpiry = false;
            }

            if (propertyName == "RemoveExpiry" && RemoveExpiry)
            {
                IsTrial = false;
            }

            if (propertyName == "InputRaUPath")
            {
                InputRaUFileExists = File.Exists(InputRaUPath);
            }


            // Runs for every property change, whichever property it was, so the command's enabled
            // state always reflects the current inputs.
            SetGenerateLicenseCanExecute();

            if (Product == null)
            {
                // Without a product the command text is replaced by a prompt. Generation is
                // disabled anyway, because SetGenerateLicenseCanExecute requires a product.
                CmBoxPgm = "Please select firm code, product, license destination, and all other appropriate options.";
                return;
            }

            string locallicensestuff = string.Empty;
            // In request/update mode the input request and output update paths are passed. Firm
            // code 101711 uses the -ra option; any other firm code uses -laf together with the
            // product name and -lpid:2000.
            if (!IsPgmMethodLocal)
            {
                if (FirmCode == "101711")
                {
                    locallicensestuff = $" -ra:\"{InputRaCPath}\",\"{RaUPath}\"";
                }
                else
                {
                    locallicensestuff = $" -laf:\"{InputRaCPath}\",\"{RaUPath}\" -lpn:\"{Product?.ProductName ?? "ERROR!"}\" -lpid:2000";
                }
            }

            // In local mode -qs is followed directly by the dongle serial. The other options
            // receive the firm code, product code, maintenance date as yyyy-MM-dd, feature map in
            // decimal and product name. A trial adds the expiration converted to UTC as year,
            // English month abbreviation, day, a comma and time, followed by "UTC".
            CmBoxPgm = $"\"{CMBOXPGM_PATH}\"" +
                       $"{(IsPgmMethodLocal ? " -qs" + SelectedDongle?.SerialNumber : "")}" +
                       $" -f{FirmCode}" +
                       " -ft:\"SoldeNia Imaging Inc.\"" +
                       " -cau" +
                       $" -p{Product?.ProductCode.ToString() ?? "ERROR!"}" +
                       $" -pmpd{MaintenancePeriod:yyyy-MM-dd}" +
                       $" -pfm{FeatureMap}" +
                       $" -pt:\"{Product?.ProductName ?? "ERROR!"}\"" +
                       $"{(!IsTrial ? string.Empty : $" -peta{Expiration.ToUniversalTime().ToString("yyyyMMMdd,HH:mm:ss", dtf)}UTC")}" +
                       $"{(RemoveExpiry ? " -pet-" : string.Empty)}" +
                       $" -cau{locallicensestuff}";
        }

        /// <summary>
        /// Sums each entry shifted to its bit position. For example, entries 0, 1 and 4 set give 1
        /// + 2 + 16 = 19, which yields 3 channels (19 &amp; 15) and edge on. Setting FeatureMap
        /// refills the array with the same values, so the cycle ends there.
        /// </summary>
        private void SetFeatureMap()
        {
            var fm = 0;
            for (var i = 0; i < 31; i++)
            {
                fm += FeatureMapBitwise[i] << i;
            }

            FeatureMap = fm;
            FeatureMapChannels = FeatureMap & 15;
            FeatureMapEdge = (FeatureMap & 16) == 16;
        }

        /// <summary>
        /// Writes bit i of FeatureMap into entry i; for example, 18 sets entries 1 and 4. The array
        /// object stays the same, so the change is announced by hand; the handler's SetFeatureMap
        /// then computes the unchanged value and stops.
        /// </summary>
        private void SetFeatureMapBits()
        {
            for (var i = 0; i < 31; i++)
            {
                FeatureMapBitwise[i] = (FeatureMap >> i) & 1;
            }

            OnPropertyChanged("FeatureMapBitwise");
        }

        /// <summary>
        /// Generation needs a firm code, a product, a maintenance date in the future and, for a
        /// trial, an expiration in the future. Local mode also needs a selected dongle.
        /// Request/update mode needs an existing input request file, an existing output directory
        /// and a valid output file name.
        /// </summary>
        private void SetGenerateLicenseCanExecute()
        {
            if (IsGenerating)
            {
                GenerateLicenseCanExecute = false;
                return;
            }

            var b = !string.IsNullOrEmpty(FirmCode) &&
                    Product != null &&
                    MaintenancePeriod > DateTime.Now &&
                    (IsTrial ? Expiration > DateTime.Now : true);

            if (IsPgmMethodLocal)
            {
                GenerateLicenseCanExecute = b && SelectedDongle != null;
            }
            else
            {
                GenerateLicenseCanExecute = b && File.Exists(InputRaCPath) &&
                                            RaUDirectory.Exists && RaUFilename.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
            }
        }

        /// <summary>
        /// Containers is a plain List, so the change is announced by hand. CanCreateContainer is
        /// true when no CmAct container is attached or no programmable CmAct container is reported.
        /// </summary>
        private void ReadLicenseContainers()
        {
            LicenseDetails.Clear();
            Containers.Clear();

            foreach (var container in codemeter.GetContainers())
            {
                Containers.Add(container);
            }

            OnPropertyChanged("Containers");

            Dongles = Containers.Where(c => !c.IsCmAct).ToList();

            var cmActContainer = codemeter.GetProgrammableCmActContainer();

            CanCreateContainer = !Containers.Any(c => c.IsCmAct) || cmActContainer == null;

            // The asynchronous detail read is started without awaiting it, so this method returns
            // before the tree is filled.
            ReadLicenseDetails();
        }

        private async Task ReadLicenseDetails()
        {
            LicenseDetails.Clear();

            // Sleep for an instant to allow license details to clear.
            // Otherwise, the loop doesn't wait long enough and new entries are added before the old ones are cleared.
            await Task.Delay(100);

            // One top-level tree entry is added per container, then the tree property is
            // announced.
            foreach (var container in Containers)
            {
                ReadLicenseDetails(container);
            }

            OnPropertyChanged("LicenseDetails");
        }

        /// <summary>
        /// Builds a tree of container (serial and readable type), then firm codes, then product
        /// codes with names, then each licence with its feature map, maintenance start and end, and
        /// trial expiration. Product code 0 and codes not found in Products are left out together
        /// with their licences.
        /// </summary>
        private void ReadLicenseDetails(Container container)
        {
            var serialVM = new StringTreeViewItem(container.SerialNumber + " (" + ReadableContainerType(container.Type) + ")");
            LicenseDetails.Add(serialVM);

            var firmCodes = codemeter.GetFirmCodes(container).Distinct();
            if (firmCodes != null && firmCodes.Any())
            {
                foreach (var firmCode in firmCodes)
                {
                    var firmVM = new StringTreeViewItem($"Firm Code: {firmCode}");
                    serialVM.SubItems.Add(firmVM);

                    var productCodes = codemeter.GetProductCodes(container, firmCode).Distinct();
                    if (productCodes != null && productCodes.Any())
                    {
                        foreach (var productCode in productCodes)
                        {
                            if (productCode != 0)
                            {
                                var productName = Products.FirstOrDefault(pr => pr.ProductCode == productCode)?.ProductName;
                                if (productName != null)
                                {
                                    var productVM = new StringTreeViewItem($"Product Code: {productCode} ({productName})");

                                    firmVM.SubItems.Add(productVM);

                                    var licenses = codemeter.GetLicenses(container, firmCode, productCode);
                                    if (licenses != null && licenses.Any())
                                    {
                                        foreach (var license in licenses)
                                        {
                                            var licenseVM = new StringTreeViewItem("License");
                                            productVM.SubItems.Add(licenseVM);

                                            // Eight hexadecimal digits. Example: 19 is shown as
                                            // "0x00000013".
                                            var fm = "0x" + license.GetFeatureMap().ToString("X8");
                                            licenseVM.SubItems.Add(new StringTreeViewItem("Feature Map: " + fm));

                                            var maintenavePeriodStart = license.GetMaintenancePeriodStart();
                                            licenseVM.SubItems.Add(new StringTreeViewItem($"Maintenance Period Start: {maintenavePeriodStart}"));

                                            var maintenavePeriodEnd = license.GetMaintenancePeriodEnd();
                                            licenseVM.SubItems.Add(new StringTreeViewItem($"Maintenance Period End: {maintenavePeriodEnd}"));

                                            var expiration = license.GetExpiration();
                                            // A year above 1 is treated as a set expiration; the
                                            // default DateTime value has year 1 and is not shown.
                                            if (expiration.Year > 1)
                                            {
                                                licenseVM.SubItems.Add(new StringTreeViewItem($"Trial Expiration: {expiration}"));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the three known container types get a name; any other value shows as "Unknown".
        /// </summary>
        private string ReadableContainerType(ContainerType c)
        {
            if (c == ContainerType.CmAct) return "Virtual";
            if (c == ContainerType.CmStick) return "Dongle";
            if (c == ContainerType.CmCloud) return "Cloud";
            return "Unknown";
        }

        /// <summary>
        /// Preference order is codes 2, 4, 5, 3, 1, then the remaining products in Products order,
        /// which includes code 6 and any discovered folders. For example, with only 3 and 5
        /// installed, product 5 is returned.
        /// </summary>
        private Product GetFirstInstalledProduct()
        {
            var list = new List<Product>
            {
                Products.First(p => p.ProductCode == 2), // DVR+O
                Products.First(p => p.ProductCode == 4), // Blackbox
                Products.First(p => p.ProductCode == 5), // Stream
                Products.First(p => p.ProductCode == 3), // Presenter
                Products.First(p => p.ProductCode == 1) // DVR+O v6
            };
            list.AddRange(Products.Except(list));

            return list.FirstOrDefault(p => p.IsInstalled);
        }

        /// <summary>
        /// Asks WMI for the computer system record and matches its manufacturer and model strings
        /// against a few known virtual-machine signatures. Any other hardware counts as physical.
        /// </summary>
        private bool IsThisAVirtualMachine()
        {
            using var searcher = new ManagementObjectSearcher("Select * from Win32_ComputerSystem");
            using var items = searcher.Get();
            foreach (var item in items)
            {
                var manufacturer = item["Manufacturer"].ToString().ToLower();
                if (manufacturer == "microsoft corporation" && item["Model"].ToString().ToUpperInvariant().Contains("VIRTUAL"))
                {
                    return true;
                }

                if (manufacturer.Contains("vmware") || item["Model"].ToString() == "VirtualBox")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Removes NUL characters from the tool output, then keeps the text from "cmboxpgm has
        /// Version" up to, but not including, "cmboxpgm finished". For example, "a\0b\0" becomes
        /// "ab" before the markers are searched.
        /// </summary>
        private string DecodeCmBoxPgmOutput(string output)
        {
            if (string.IsNullOrEmpty(output))
            {
                return string.Empty;
            }

            var bytes = Encoding.Unicode.GetBytes(output);
            var utf8string = Encoding.Unicode.GetString(bytes);
            var split = utf8string.Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
            var joined = string.Join("", split);
            var substring = joined.Substring(joined.IndexOf("cmboxpgm has Version"));
            substring = substring.Substring(0, substring.IndexOf("cmboxpgm finished"));
            return substring;
        }

        /// <summary>
        /// Replaces one known cmboxpgm message with an explanation the user can act on; any other
        /// text is returned unchanged.
        /// </summary>
        private string GetErrorDescription(string error)
        {
            if (error.Contains("does not contain valid CmFAS data"))
            {
                return "Firm code 101711 licenses may not be placed inside a CmAct (virtual) container.  You must use a CmDongle.";
            }

            return error;
        }

        /// <summary>
        /// Every property change of this object, including ones announced by hand with
        /// OnPropertyChanged, is routed to the central handler.
        /// </summary>
        private void LicenseVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Property_Changed(e);
        }

        #endregion Events
    }
}

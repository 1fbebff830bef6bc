/*
 * Manages the overlays of one char-gen object: it creates overlay view models through the IoC
 * container, keeps them in Overlays, and mirrors each one as a char-gen item whose properties
 * follow the model's changes. Adding an overlay records its type in the settings document, hooks
 * its events, adds it to the collection, creates the char-gen item and then loads its settings.
 * Templates are saved by copying the settings document's file and loaded by copying a file over
 * the per-feed default and rebuilding overlays from its "SoldeNia" entries. Overlays, settings and
 * charGen are shared by all of these paths, and the settings object is cast to SubCXDoc wherever
 * file access is needed.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Microsoft.Win32;
using MPLATFORMLib;
using MLCHARGENLib;
using SoldeNia.Core.Desktop;
using SoldeNia.Core.Desktop.IOC;
using SoldeNia.Core.Desktop.Settings;
using SoldeNia.Standard.Extensions;
using SymeBex.Interfaces;
using SymeBex.Messaging.Interfaces;
using SymeBex.Messaging.Models;
using SymeBex.Overlay.Attributes;
using SymeBex.Overlay.Enums;
using SymeBex.Overlay.ViewModels.Overlays;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;
using SymeBex.FenreRia.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using static SymeBex.Helpers.Strings;
using static SymeBex.Helpers.Numbers;
using SymeBex.ViewModels;
using System.Collections.ObjectModel;
using System.Security;
using DravaFen.API.Interfaces;

namespace SymeBex.Overlay.ViewModels
{
    /// <summary>
    /// As a notifier it broadcasts its settings file for other feeds to load, and as a notifiable
    /// it loads files broadcast by others; its overlays are exposed as log data through LogAdded
    /// and LogChanged.
    /// </summary>
    public class SoldeNiaOverlayVM : ObservableObject, INotifier, INotifiable, ILogDataContainer, IOverlayer
    {
        /// <summary>
        /// The char-gen item that shows the values posted through the REST API.
        /// </summary>
        private const string remoteOverlayID = "RemoteOverlay";
        /// <summary>
        /// Every item call goes through this one object, and items are addressed by string id:
        /// overlay ids, or remoteOverlayID for the posted values.
        /// </summary>
        private readonly CoMLCharGenClass charGen;
        /// <summary>
        /// The data overlays' matcher settings, one file per channel (id), as each keeps its layout.
        /// </summary>
        private readonly ISettingsService matcherProperties;
        /// <summary>
        /// Passed unchanged to the constructor of each overlay created in AddAsync(Type, string,
        /// ISettingsService).
        /// </summary>
        private readonly DataIOCollectionVM dataCollection;
        /// <summary>
        /// Add can run on a worker thread inside Task.Run, so Overlays, isAdding and overlay
        /// minimising are changed through this dispatcher.
        /// </summary>
        private readonly Interfaces.IDispatcher dispatcher;
        private RelayCommand<Type> addCmd;
        /// <summary>
        /// Set to true at the start of Add and back to false at its end, and read by AddCmd's
        /// can-execute check.
        /// </summary>
        private bool isAdding;
        private bool isEnabled = true;
        private RelayCommand saveCmd;
        private RelayCommand loadCmd;
        private RelayCommand replicateCmd;
        private RelayCommand hideAllCmd;
        private RelayCommand showAllCmd;
        private RelayCommand clearCmd;
        private string selectedOverlay = "";
        private RelayCommand<string> selectionChangedCmd;
        /// <summary>
        /// The feed's layout document; Add, Save, LoadAsync, ReplicateCmd and the z-order moves
        /// cast it to SubCXDoc.
        /// </summary>
        ISettingsService settings;


        /// <summary>
        /// The order of this collection is the stacking order: MoveToBack inserts at index 0 and
        /// MoveToFront appends, and the settings document and char-gen z order are changed to
        /// match.
        /// </summary>
        public ObservableCollection<BaseOverlayVM> Overlays { get; } = new ObservableCollection<BaseOverlayVM>();

        /// <summary>
        /// Each plugin receives the char-gen at once, and each preview input is subscribed twice:
        /// once to toggle IsEnabled and once to re-add the char-gen when that input starts again.
        /// </summary>
        public SoldeNiaOverlayVM(CoMLCharGenClass overlay, ISettingsService settings, string id, IEnumerable<IMPlugins> plugins, IEnumerable<IPreviewInput> inputs, Interfaces.IDispatcher dispatcher, DataIOCollectionVM dataCollection)
        {
            charGen = overlay;
            this.settings = settings;
            // The file name is built from the id, for example "MatcherPropertiesFeed1.xml" for id
            // "Feed1".
            matcherProperties = new SubCXDoc($"MatcherProperties{id}.xml", false);
            this.dispatcher = dispatcher;
            this.dataCollection = dataCollection;
            // The field is set directly, not through SelectedOverlay, because the property setter
            // adds an overlay; here it takes the first name in OverlayTypes, "TextVM".
            selectedOverlay = OverlayTypes.Count() > 0 ? OverlayTypes.First().Name : string.Empty;
            SettingsID = id;
            ID = id;
            foreach (IMPlugins plugin in plugins)
                plugin.PluginsAdd(charGen, 0);

            foreach (IPreviewInput input in inputs)
            {
                input.IsStartedChanged += Plugin_IsStartedChanged;
                // Only a plugin that is the same object as the sending input is re-added, and only
                // when the new state is true; an input that is not also in plugins is passed over.
                input.IsStartedChanged += (s, e) => { if (e == true) plugins.FirstOrDefault(pl => pl == s)?.PluginsAdd(charGen, 0); };
            }


        }

        public event EventHandler<ILogData> LogAdded;
        public event EventHandler<ILogData> LogChanged;
        public event EventHandler<NotifyEventArgs> Notify;

        public RelayCommand<Type> AddCmd
        {
            get
            {
                // The command cannot run while isAdding is true, so a second add is refused until
                // the current one has finished.
                return addCmd ?? (addCmd = new RelayCommand<Type>(async (o) => { await AddAsync(o); }, (o) => !isAdding));
            }
        }
        public RelayCommand ClearCmd
        {
            get
            {
                return clearCmd ?? (clearCmd = new RelayCommand(RemoveAll));
            }
        }
        public RelayCommand HideAllCmd
        {
            get
            {
                return hideAllCmd ?? (hideAllCmd = new RelayCommand(HideAll));
            }
        }
        /// <summary>
        /// Its last character becomes each new overlay's OwnerID in AttachEvents.
        /// </summary>
        public string ID { get; set; }
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                Set(nameof(IsEnabled), ref isEnabled, value);
            }
        }
        public RelayCommand LoadCmd
        {
            get
            {
                return loadCmd ?? (loadCmd = new RelayCommand(() =>
                {
                    OpenFileDialog ofd = new OpenFileDialog();
                    ofd.Filter = "SoldeNia Template files (*.xml;*.xml)|*.xml;*.xml";
                    if (ofd.ShowDialog() == true)
                    {
                        // The returned task is not awaited, so the command returns while the
                        // template is still loading.
                        LoadAsync(ofd.FileName);
                    }
                }));
            }
        }
        /// <summary>
        /// Overlays are handed out directly as log data, so every BaseOverlayVM is also an
        /// ILogData.
        /// </summary>
        public IEnumerable<ILogData> LogDataContainer { get => Overlays; }
        /// <summary>
        /// A new array on each read; type names found here are what GetOverlayType and
        /// AddAsync(string, string, ISettingsService) match against, and any other name adds
        /// nothing.
        /// </summary>
        public IEnumerable<Type> OverlayTypes { get => new[] { typeof(TextVM), typeof(RecordingTimerVM), typeof(DateTimeVM), typeof(LogoVM), typeof(ShapeVM), typeof(DataVM), typeof(FileNameVM), typeof(PiPSplitVM) }; }

        public RelayCommand ReplicateCmd
        {
            get
            {
                // Writes every overlay's settings first so the broadcast file is current, then
                // sends that file's name as a Load message, which other feeds pass to
                // LoadAsync(string) in ReceiveNotification.
                return replicateCmd ?? (replicateCmd = new RelayCommand(() =>
                {
                    SaveSettings();
                    Notify?.Invoke(this, new NotifyEventArgs((settings as SubCXDoc).FileName, MessageTypes.Load, typeof(SoldeNiaOverlayVM)));
                }));
            }
        }
        public RelayCommand SaveCmd
        {
            get
            {
                // After the save dialog, Save writes all overlay settings and copies the settings
                // file to the chosen path.
                return saveCmd ?? (saveCmd = new RelayCommand(() =>
                {
                    SaveFileDialog sfd = new SaveFileDialog();
                    sfd.Filter = "SoldeNia Template files (*.xml;*.xml)|*.xml;*.xml";
                    if (sfd.ShowDialog() == true)
                    {
                        Save(sfd.FileName);
                    }
                }));
            }
        }
        public string SelectedOverlay
        {
            get
            {
                return selectedOverlay;
            }

            set
            {
                // Each change of the name adds one new overlay of that type; assigning the same
                // name again returns false from Set and adds nothing, and the add task is not
                // awaited.
                if (Set(nameof(SelectedOverlay), ref selectedOverlay, value))
                    AddAsync(value);
            }
        }
        public RelayCommand<string> SelectionChangedCmd
        {
            get
            {
                return selectionChangedCmd ?? (selectionChangedCmd = new RelayCommand<string>(async (s) =>
                {
                }));
            }
        }
        public ISettingsService Settings
        {
            get { return settings; }
        }
        public SettingsID SettingsID { get; set; }
        public RelayCommand ShowAllCmd
        {
            get
            {
                return showAllCmd ?? (showAllCmd = new RelayCommand(ShowAll));
            }
        }

        /// <summary>
        /// A duplicate ID is rejected with ArgumentException before anything is written to the
        /// settings document or the char-gen.
        /// </summary>
        public async Task AddAsync(BaseOverlayVM overlay)
        {
            if (Overlays.Any(o => o.ID == overlay.ID))
                throw new ArgumentException("An overlay with the specified ID already exists in this collection");

            await Add(overlay);
        }

        /// <summary>
        /// Removes the remote overlay.
        /// </summary>
        public void ClearOverlays()
        {
            // Only the item holding the posted values is removed; overlays in Overlays are left
            // alone.
            RemoveOverlayFromModel(remoteOverlayID);
        }

        /// <summary>
        /// Shows the posted values, one "name: value" line each, as the remote overlay; a new post
        /// replaces it.
        /// </summary>
        public void SetOverlay(Dictionary<string, object> overlay)
        {
            // For example { "speed": 12, "mode": "auto" } becomes "speed: 12" and "mode: auto" on
            // two lines; the text is then escaped so characters such as & and < become XML
            // entities inside the text element.
            var text = string.Join(Environment.NewLine, overlay.Select(o => $"{o.Key}: {o.Value}"));
            AddOverlayToModel(remoteOverlayID, $"<text show='yes' scale='text-scale' type='text' font='Arial' font-size='20' color='White' bg-color='Transparent' word-break='no'>{SecurityElement.Escape(text)}</text>");
        }

        public void AddOverlayToModel(string id, string desc)
        {           
            // The id is passed by reference, so the char-gen may write back into it, but that
            // value is only seen by this local copy.
            charGen.AddNewItem(desc, 0, 0, 1, 1, ref id);            
        }

        /// <summary>
        /// Returns header plus the lowest free three-digit number among the sorted SettingsID ids,
        /// compared position by position.
        /// </summary>
        public string GetID(string header = "Overlay")
        {
            List<BaseOverlayVM> allOverlays = Overlays.OrderBy(a => a.SettingsID.ID).ToList();

            // This count is the answer when every position already matches: three overlays
            // Overlay000 to Overlay002 give "Overlay003", and an empty list gives "Overlay000".
            string id = allOverlays.Count().ToString("000");

            for (int i = 0; i < allOverlays.Count(); i++)
                if (header + i.ToString("000") != allOverlays[i].SettingsID.ID) { id = i.ToString("000"); break; }

            return header + id;
        }

        public Task LoadAsync()
        {
            // Reloads the document's own file; when that is the default file, LoadAsync(string)
            // skips the copy and only reopens it.
            return LoadAsync((settings as SubCXDoc)?.FileName);
        }
        /// <summary>
        /// Loads a template into this feed; the overlays are rebuilt from the "SoldeNia" entries of
        /// the opened file.
        /// </summary>
        public async Task LoadAsync(string path)

        {
            // Relative to the working directory and built from SettingsID's string form, for
            // example "Settings\Feed1.xml" when that form is "Feed1".
            var defaultFile = "Settings\\" + (string)SettingsID + ".xml";
            // Shifting the numbered files happens before anything is read or written in the
            // folder.
            VerifyLoadFiles(defaultFile);

            // Any path other than the per-feed default file replaces the current layout: the
            // chosen file is read, existing overlays are removed and the file is written over the
            // default before it is opened. If the file cannot be read, loading stops and the
            // current overlays stay.
            if (path != defaultFile)
            {
                byte[] template;
                try
                {
                    template = File.ReadAllBytes(path);
                }
                catch
                {
                    return;
                }

                // Overlays are removed before the default file is overwritten, so none of them
                // remains attached to the layout being replaced.
                if (Overlays.Any())
                    RemoveAll();
                File.WriteAllBytes(defaultFile, template);
            }
            ((SubCXDoc)settings).Open(defaultFile, false);
            await LoadAsync(settings);

        }
        /// <summary>
        /// An empty or null path returns at once without touching the disk.
        /// </summary>
        private void VerifyLoadFiles(string path)
        {
            if (string.IsNullOrEmpty(path))
                return;
            FileInfo fileInfo = new FileInfo(path);
            // The folder is relative to the working directory and nothing else makes it before the
            // first save, so it is created here, before it is listed.
            fileInfo.Directory.Create();
            // Only files whose name starts with "Overlay" and whose extension is exactly ".xml"
            // are looked at; the highest number among them decides how many shifts the loop
            // below makes, and a name with no number counts for none.
            IEnumerable<FileInfo> files = fileInfo.Directory.GetFiles().Where(s => s.Name.StartsWith("Overlay") && s.Extension == ".xml");

            if (files != null)
                if (files.Select(f => f.Name).Contains("Overlay0.xml"))
                {
                    // Shifts each OverlayN.xml up to OverlayN+1.xml, working from the highest
                    // index down so no file is overwritten before it has been copied on; for
                    // example with Overlay0 and Overlay1 present, 1 is copied to 2, then 0 to 1,
                    // then Overlay0 is deleted. A missing number is skipped, so Overlay0 and
                    // Overlay2 become Overlay1 and Overlay3. It only runs when Overlay0.xml
                    // exists, so after one pass it does nothing until a new Overlay0.xml appears.
                    for (int i = files.Max(f => int.TryParse(Path.GetFileNameWithoutExtension(f.Name).Substring(7), out int n) ? n + 1 : 0); i > 0; i--)
                    {
                        // The target is deleted first because File.Copy without the overwrite flag
                        // would throw if the file already existed.
                        if (File.Exists($"{fileInfo.DirectoryName}\\Overlay{i}.xml"))
                            File.Delete($"{fileInfo.DirectoryName}\\Overlay{i}.xml");
                        if (File.Exists($"{fileInfo.DirectoryName}\\Overlay{i - 1}.xml"))
                            File.Copy($"{fileInfo.DirectoryName}\\Overlay{i - 1}.xml", $"{fileInfo.DirectoryName}\\Overlay{i}.xml");
                    }
                    // Runs after the loop has copied Overlay0.xml to Overlay1.xml, so number 0 is
                    // left free.
                    File.Delete($"{fileInfo.DirectoryName}\\Overlay0.xml");
                }
        }
        /// <summary>
        /// Messages this instance raised itself are ignored; for Load messages the text is a file
        /// path, loaded without awaiting.
        /// </summary>
        public void ReceiveNotification(object sender, NotifyEventArgs e)
        {
            if (sender == this)
                return;

            if (e.MessageType == MessageTypes.Load)
            {
                LoadAsync(e.Message);
            }
        }

        /// <summary>
        /// Any exception from the char-gen removal is caught and dropped, so ClearOverlays and
        /// RemoveOverlay go on as if it had worked.
        /// </summary>
        public void RemoveOverlayFromModel(string id)
        {
            try
            {
                charGen.RemoveItem(id, 0);
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Overlay settings are saved before the copy so the written file holds the current layout;
        /// the method returns without copying when the document's file does not exist on disk.
        /// </summary>
        public void Save(string filename)
        {
            SaveSettings();
            string path = (settings as SubCXDoc).FileName;
            if (!File.Exists(path))
                return;

            // The old target is deleted because File.Copy without the overwrite flag throws when
            // the file exists.
            if (File.Exists(filename))
                File.Delete(filename);

            File.Copy(path, filename);

        }

        public void SaveSettings()
        {

            foreach (var overlay in Overlays)
            {
                overlay.SaveSettings();
            }
        }

        /// <summary>
        /// Turns one changed overlay property into char-gen calls on item id, then raises
        /// LogChanged unless a case returns early; any exception, such as a value that cannot be
        /// parsed, is caught and ends the method without logging.
        /// </summary>
        public async Task Update(string id, OverlayEventArgs e)
        {
            try
            {
                switch (e.Type)
                {
                    case OverlayPropertyTypes.FillColor:
                        charGen.SetItemProperties(id, "graphics::color", e.Value, "", 0);
                        break;
                    case OverlayPropertyTypes.TextColor:
                        charGen.SetItemProperties(id, "text::color", e.Value, "", 0);
                        charGen.ShowItem(id, 1, 0);
                        break;
                    case OverlayPropertyTypes.PositionX:
                        // The current y is read back so a change of x alone leaves the vertical
                        // position as it is; PositionY does the same for x.
                        UpdatePosition(id, Convert.ToInt32(e.Value), GetProps(id).ptPos.y);
                        break;
                    case OverlayPropertyTypes.PositionY:
                        UpdatePosition(id, GetProps(id).ptPos.x, Convert.ToInt32(e.Value));
                        break;
                    case OverlayPropertyTypes.BGColor:
                        charGen.SetItemProperties(id, "cg-props::bg-color", e.Value, "", 0);
                        // After the background change the item's base properties are written back
                        // at its current position before it is shown again; Transparency does the
                        // same after setting alpha.
                        var p = GetProps(id);
                        UpdatePosition(id, p.ptPos.x, p.ptPos.y);
                        charGen.ShowItem(id, 1, 0);
                        break;
                    case OverlayPropertyTypes.Transparency:
                        // The value is parsed as a double and passed through ConvertRange with the
                        // ranges 0 to 100 and 0 to 255 before it is set as the alpha property.
                        charGen.SetItemProperties(id, "cg-props::alpha", ConvertRange(double.Parse(e.Value), 0, 100, 0, 255).ToString(), "", 0);
                        p = GetProps(id);
                        UpdatePosition(id, p.ptPos.x, p.ptPos.y);
                        charGen.ShowItem(id, 1, 0);
                        break;
                    case OverlayPropertyTypes.Anchor:
                        charGen.SetItemProperties(id, "anchor::screen", e.Value, "", 0);
                        break;
                    case OverlayPropertyTypes.Font:
                        charGen.SetItemProperties(id, "text::font", e.Value, "", 0);
                        charGen.ShowItem(id, 1, 0);
                        break;
                    case OverlayPropertyTypes.Text:
                        UpdateText(id, e.Value);
                        // Text changes from DateTimeVM and RecordingTimerVM, and from overlays not
                        // in Overlays, update the item but raise no LogChanged.
                        if (e.Overlay is DateTimeVM || e.Overlay is RecordingTimerVM || !Overlays.Contains(e.Overlay))        //DateTime and RecordingTimer, or overlays not added into Overlays, are not logged
                            return;
                        break;
                    case OverlayPropertyTypes.FontSize:
                        CG_TEXT_PROPS tp;
                        // The current text properties are read first so only the font height
                        // changes and the other text settings are kept.
                        charGen.TextGetProps(id, out tp);
                        tp.nFontHeight = Convert.ToInt16(e.Value);
                        charGen.TextSetProps(id, ref tp, 1, 0);
                        charGen.ShowItem(id, 1, 0);
                        break;
                    case OverlayPropertyTypes.Shape:
                        charGen.SetItemProperties(id, "graphics::type", e.Value, "", 0);
                        break;
                    case OverlayPropertyTypes.Width:
                        charGen.SetItemProperties(id, "cg-props::width", e.Value, "", 0);
                        break;
                    case OverlayPropertyTypes.Height:
                        charGen.SetItemProperties(id, "cg-props::height", e.Value, "", 0);
                        break;
                    case OverlayPropertyTypes.Logo:
                        charGen.SetItemProperties(id, "img::path", e.Value, "", 0);
                        break;
                    case OverlayPropertyTypes.BorderThickness:
                        charGen.SetItemProperties(id, "graphics::outline", e.Value, "", 0);
                        break;
                    case OverlayPropertyTypes.BorderColor:
                        charGen.SetItemProperties(id, "graphics::outline-color", e.Value, "", 0);
                        break;
                    case OverlayPropertyTypes.DepthValue:
                    case OverlayPropertyTypes.MinimumDepth:
                    case OverlayPropertyTypes.MaximumDepth:
                    case OverlayPropertyTypes.DepthLine:
                    case OverlayPropertyTypes.DepthScale:
                    case OverlayPropertyTypes.HeadingDegrees:
                    case OverlayPropertyTypes.TurnCounter:
                    case OverlayPropertyTypes.Altitude:
                    case OverlayPropertyTypes.AltitudeLine:
                    case OverlayPropertyTypes.MaxAltitude:
                    case OverlayPropertyTypes.MinAltitude:
                    case OverlayPropertyTypes.DepthOutlineColor:
                        // These depth, heading and altitude types change nothing here and raise no
                        // LogChanged.
                        return;
                }

                // The overlay is looked up in Overlays by ID, so for an overlay not in the
                // collection the event carries null.
                LogChanged?.Invoke(this, Overlays.FirstOrDefault(o => o.ID == e.Overlay.ID));
            }
            catch (Exception ex)
            {

            }
        }
        public void UpdateItem(string id, string value)
        {
            // Sets the item's "text" property directly, without the read-modify-write of the text
            // properties that UpdateText uses.
            charGen.SetItemProperties(id, "text", value, "", 0);
        }
        public void UpdateText(string id, string desc)
        {
            CG_TEXT_PROPS tp;
            // Reads the full text properties so only the string is replaced and font, size and
            // colour stay as they were.
            charGen.TextGetProps(id, out tp);
            tp.bsTextString = desc.ToLiteral();
            charGen.TextSetProps(id, ref tp, 1, 0);
        }

        internal void UpdatePosition(string id, int x, int y)
        {
            string strEventID;
            CG_ITEM_PROPS newProperty;
            // Read-modify-write of the base properties: only the position changes, and the event
            // id that is read is not used.
            charGen.GetItemBaseProps(id, out strEventID, out newProperty);
            newProperty.ptPos = new tagPOINT { x = x, y = y };
            charGen.SetItemBaseProps(id, ref newProperty, 0);
        }
        private async Task Add(string overlayType, string id)
        {
            await AddAsync(GetOverlayType(overlayType), id, settings);
        }

        /// <summary>
        /// The type is stored under the overlay's ID before the overlay is shown, by dropping the
        /// last two characters of the class name, so "TextVM" is stored as "Text";
        /// LoadAsync(ISettingsService) adds "VM" back when rebuilding.
        /// </summary>
        private async Task Add(BaseOverlayVM overlay)
        {
            dispatcher.Invoke(() => isAdding = true);
            (settings as SubCXDoc).Update(overlay.ID, null,
new Dictionary<string, string>
{
                            { "type",  overlay.GetType().Name.Substring(0,overlay.GetType().Name.Length - 2)},
}, true);

            // Events are hooked before the overlay joins the collection and before its settings
            // load, so property changes made while loading already reach the char-gen item.
            AttachEvents(overlay);
            dispatcher.Invoke(() => Overlays.Add(overlay));
            // The char-gen item is created from the overlay's string form under its ID;
            // LoadSettingsAsync runs after it exists so the settings can be applied to it.
            AddOverlayToModel(overlay.ID, overlay.ToString());
            await overlay.LoadSettingsAsync();
            // Every other overlay is minimised, leaving the new one as the only open one.
            SetCurrent(overlay);
            LogAdded?.Invoke(this, overlay);
            dispatcher.Invoke(() => isAdding = false);
        }

        private async Task AddAsync(string overlayType)
        {
            await Add(overlayType, GetID());
        }

        private async Task AddAsync(Type overlayType)
        {
            await AddAsync(overlayType, GetID(), settings);
        }

        private async Task AddAsync(string overlayType, string id, ISettingsService settings)
        {
            // Stored "Rectangle" and "Ellipse" entries are both rebuilt as ShapeVM; a name that
            // matches no type in OverlayTypes is skipped.
            var stringType = overlayType == "RectangleVM" || overlayType == "EllipseVM" ? "ShapeVM" : overlayType;
            var type = OverlayTypes.FirstOrDefault(o => o.Name == stringType);
            if (type != null)
                await AddAsync(type, id, settings);
        }

        private async Task AddAsync(Type overlayType, string id, ISettingsService settings)
        {
            await Task.Run(async () =>
            {               

                // The IoC key is the last character of SettingsID.ID, and the constructor receives
                // the overlay id, this feed's ID, the settings, an empty communicator list, the
                // matcher settings and the data collection.
                var overlay = SimpleIoc.Default.CreateInstance(SettingsID.ID.Substring(SettingsID.ID.Length - 1), overlayType, new object[]
                                    {
                        id,
                        ID,
                        settings,
                        new Communicators.Interfaces.ICommunicator[] { },
                        new IOCParameter("matcherProperties", matcherProperties),
                        dataCollection
                                    }) as BaseOverlayVM;

                await Add(overlay);
            });
        }

        private void AttachEvents(BaseOverlayVM newOverlay)
        {
            // A component's property change is routed through NewOverlay_PropertyChanged, which
            // forwards attributed properties to Update.
            foreach (var component in newOverlay.Components)
                component.PropertyChanged += NewOverlay_PropertyChanged;
            newOverlay.OverlaySetup(this);
            // Takes the last character of this feed's ID as the overlay's OwnerID.
            newOverlay.OwnerID = ID.Last().ToString();

            newOverlay.Moved += NewOverlay_Moved;
            newOverlay.Closed += Overlay_Close;
        }

        private OverlayPropertyTypes GetOverlayPropertyType(PropertyInfo property)
        {
            // First() throws when the attribute is missing, so callers check ContainsAttribute
            // before calling this.
            return ((OverlayPropertyTypeAttribute)property.GetCustomAttributes(typeof(OverlayPropertyTypeAttribute), true).First()).PropertyType;
        }
        private Type GetOverlayType(string overlayType)
        {
            return OverlayTypes.FirstOrDefault(o => o.Name == overlayType);
        }
        private CG_ITEM_PROPS GetProps(string id)
        {           
            CG_ITEM_PROPS props;
            charGen.GetItemBaseProps(id, out _, out props);
            return props;
        }

        private void HideAll()
        {
            // Hides every item the char-gen holds, including the remote overlay and any item not
            // in Overlays; GetItem writes each item's id into the same local.
            charGen.GetItemsCount(out int itemcount);
            var id = string.Empty;
            for (int i = 0; i < itemcount; i++)
            {
                charGen.GetItem(i, ref id);            
                charGen.ShowItem(id, 0, 0);
            }
        }

        /// <summary>
        /// Adds one overlay for each "SoldeNia" entry, for example an entry named Overlay002 with
        /// type "Text" becomes AddAsync("TextVM", "Overlay002", settingsService); entries whose
        /// type value is null are skipped.
        /// </summary>
        private async Task LoadAsync(ISettingsService settingsService)
        {

            VerifyLoadFiles((settingsService as SubCXDoc)?.FileName);
            foreach (var item in settingsService.LoadAll("SoldeNia"))
            {
                var val = item.Attributes.FirstOrDefault(a => a.Key == "type").Value;
                if (val is null)
                    continue;
                await AddAsync(val + "VM", item.Name, settingsService);
            }
        }

        private void MoveToBack(BaseOverlayVM o)
        {
            // Removing and reinserting at index 0 puts the overlay first in the collection, and
            // the document entry and char-gen z order are moved to the back to match.
            Overlays.Remove(o);
            Overlays.Insert(0, o);
            (settings as SubCXDoc)?.MoveToTop(o.SettingsID.ID);
            charGen.ChangeItemZOrder(o.SettingsID.ID, -10000);
        }

        private void MoveToFront(BaseOverlayVM o)
        {
            // Appending puts the overlay last in the collection, matching the front position given
            // to its document entry and char-gen item.
            Overlays.Remove(o);
            Overlays.Add(o);
            (settings as SubCXDoc)?.MoveToBottom(o.SettingsID.ID);
            charGen.ChangeItemZOrder(o.SettingsID.ID, 10000);
        }
        private void NewOverlay_Moved(object sender, Directions e)
        {
            // Up brings the overlay to the front; every other direction sends it to the back.
            if (e == Directions.Up)
                MoveToFront(sender as BaseOverlayVM);
            else
                MoveToBack(sender as BaseOverlayVM);
        }
        private void NewOverlay_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var ov = sender as BaseOverlayVM;

            var id = ov.SettingsID;
            var key = e.PropertyName;
            // The changed property is found by name on the sender; only properties marked with
            // OverlayPropertyTypeAttribute are forwarded.
            var prop = sender.GetProperty(key);

            if (prop.ContainsAttribute<OverlayPropertyTypeAttribute>())
            {
                var type = GetOverlayPropertyType(prop);
                var value = prop.GetValue(sender).ToString();

                // The property's string value is sent to Update under the sender's SettingsID,
                // without awaiting, and the overlay's callback runs right after.
                this.Update((string)id, new OverlayEventArgs(ov, type, value));
                ov.UpdateCallback(this);

            }
        }

        private void Overlay_Close(object sender, EventArgs e)
        {
            var overlay = sender as BaseOverlayVM;
            RemoveOverlay(overlay);
        }

        private void Plugin_IsStartedChanged(object sender, bool? e)
        {
            // A null state disables the view model; true and false both enable it.
            if (e is null)
                IsEnabled = false;
            else
                IsEnabled = true;

        }

        private void RemoveAll()
        {
            if (Overlays.Count == 0)
                return;
            // Iterates over a copy because RemoveOverlay removes each overlay from Overlays while
            // the loop runs.
            foreach (var overlay in Overlays.ToList())
            {
                overlay.Close();
                RemoveOverlay(overlay);
            }
        }
        private void RemoveOverlay(BaseOverlayVM overlayControl)
        {
            // The char-gen item is removed under SettingsID.ID, and after that both the overlay's
            // events and its components' handlers are unhooked so it raises nothing here again.
            var id = overlayControl.SettingsID;
            foreach (var component in overlayControl.Components)
                component.PropertyChanged -= NewOverlay_PropertyChanged;
            overlayControl.Remove();
            RemoveOverlayFromModel(id.ID);
            Overlays.Remove(overlayControl);

            overlayControl.Closed -= Overlay_Close;
            overlayControl.Moved -= NewOverlay_Moved;
        }
        private void SetCurrent(BaseOverlayVM newOverlay)
        {
            // A copy is iterated while each minimise call is sent through the dispatcher.
            foreach (BaseOverlayVM overlay in Overlays.ToList())
            {
                if (overlay != newOverlay)
                    dispatcher.Invoke(() => overlay.Minimize());
            }
        }

        private void ShowAll()
        {
            // Shows every item the char-gen holds, the same way HideAll hides them.
            charGen.GetItemsCount(out int itemcount);
            var id = string.Empty;
            for (int i = 0; i < itemcount; i++)
            {
                charGen.GetItem(i, ref id);              
                charGen.ShowItem(id, 1, 0);
            }
        }
    }
}

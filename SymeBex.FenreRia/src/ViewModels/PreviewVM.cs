/*
 * Drives a live WPF preview of whichever media input is running and shows it through a
 * Direct3D-backed image. Inputs report start and stop through IsStartedChanged. A start records
 * the input and starts the preview with its media object, and a stop of the shown input stops the
 * preview. The preview then raises its "wpf_preview" event with a surface, which is saved and
 * attached to the image by RefreshPreview through the dispatcher, and attached again whenever the
 * front buffer becomes available. The view model also serves as data context for full-screen
 * output windows and can save the current frame to a file.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.Interfaces;
using SymeBex.FenreRia.Controls;
using SymeBex.FenreRia.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using DW = System.Drawing;

namespace SymeBex.FenreRia.ViewModels
{
    public class PreviewVM : ObservableObject, IFramegrabbable
    {
        /// <summary>
        /// This is the image that surfaces are attached to. previewSource starts as a separate
        /// empty image until the first RefreshPreview replaces it with this one.
        /// </summary>
        private readonly SoldeNiaImage previewImage = new SoldeNiaImage();
        private readonly IDispatcher dispatcher;
        private int id;
        private bool wasPreviewing;
        /// <summary>
        /// Holds the input most recently passed to StartPreview, and is null until then. Stop
        /// events from other inputs are ignored by comparing against it.
        /// </summary>
        private IPreviewInput previewObject;
        /// <summary>
        /// Surface pointer that RefreshPreview attaches; the preview hands it over with its
        /// "wpf_preview" event.
        /// </summary>
        private nint pSavedSurfaceIUnk;
        private SoldeNiaImage previewSource = new SoldeNiaImage();
        private bool isStarted;

        #region Commands
        private RelayCommand fullScreenCmd;
        private RelayCommand<bool> setIsPreviewingCmd;
        private RelayCommand stopCmd;
        private RelayCommand toggleIsPreviewingCmd;
        #endregion

        #region Constructors
        public PreviewVM(Models.SoldeNiaPreview preview, IEnumerable<IPreviewInput> inputs, IDispatcher dispatcher, int id)
        {
            Id = id;
            Preview = preview ?? throw new ArgumentNullException(nameof(preview));
            Inputs = inputs ?? throw new ArgumentNullException(nameof(inputs));
            this.dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));
            // The preview properties are set before any input is started and before the handlers
            // below are attached.
            preview.PropsSet("wpf_preview", true.ToString());
            preview.PropsSet("wpf_preview.update", 0.ToString());
            preview.PreviewEnable(string.Empty, 0, 1);
            foreach (var input in Inputs)
            {
                if (input is null)
                    continue;
                input.IsStartedChanged += Input_IsStartedChanged;
                // Inputs already running are started at once. If several are running, each call
                // replaces previewObject, so the last one in enumeration order is shown.
                if (input.IsStarted ?? false)
                    StartPreview(input);
            }
            preview.IsStartedChanged += Preview_IsStartedChanged;
            preview.OnEventSafe += Preview_OnEventSafe;
            previewImage.IsFrontBufferAvailableChanged += PreviewSource_IsFrontBufferAvailableChanged;
        }
        /// <summary>
        /// Only the input handlers are detached; the handlers on the preview and the image stay
        /// attached.
        /// </summary>
        ~PreviewVM()
        {
            foreach (var input in Inputs)
            {
                if (input is null)
                    continue;
                input.IsStartedChanged -= Input_IsStartedChanged;
            }
        }
        #endregion

        #region Events
        public event EventHandler<MPLATFORMLib.IMPlugins> IMPluginsChanged;
        public event EventHandler<bool?> InputIsStartedChanged;
        public event EventHandler<bool> IsFullScreenChanged;
        public event EventHandler<bool?> IsStartedChanged;
        #endregion

        #region Properties
        /// <summary>
        /// Created on first use; it runs the parameterless FullScreen.
        /// </summary>
        public RelayCommand FullScreenCommand => fullScreenCmd ?? (fullScreenCmd = new RelayCommand(FullScreen));

        public int Id
        {
            get => id;
            set
            {
                id = value;
                RaisePropertyChanged(nameof(Id));
            }
        }

        public MPLATFORMLib.IMPlugins IMPlugins => Preview;
        public IEnumerable<IPreviewInput> Inputs { get; }
        public bool IsFullScreen { get; set; }

        /// <summary>
        /// Set returns true only when the value changes, so IsStartedChanged fires only on a real
        /// change.
        /// </summary>
        public bool IsStarted
        {
            get => isStarted;
            set
            {
                if (Set(ref isStarted, value))
                {
                    IsStartedChanged?.Invoke(this, value);
                }
            }
        }

        public Models.SoldeNiaPreview Preview { get; }
        public SoldeNiaImage PreviewSource => previewSource;

        /// <summary>
        /// bool.ToString writes "True" or "False", which IsPreviewing reads back with bool.Parse.
        /// </summary>
        public RelayCommand<bool> SetIsPreviewingCmd => setIsPreviewingCmd ?? (setIsPreviewingCmd = new RelayCommand<bool>(b =>
                                                        {
                                                            wasPreviewing = b;
                                                            Preview.PropsSet("wpf_preview", b.ToString());
                                                        }));

        /// <summary>
        /// The returned task is not awaited. It is already complete because StopAsync runs
        /// synchronously.
        /// </summary>
        public RelayCommand StopCmd => stopCmd ?? (stopCmd = new RelayCommand(() => StopAsync().ConfigureAwait(false)));
        /// <summary>
        /// The current flag is read, its negation is written, and the new value is then read back
        /// into wasPreviewing.
        /// </summary>
        public RelayCommand ToggleIsPreviewingCmd => toggleIsPreviewingCmd ?? (toggleIsPreviewingCmd = new RelayCommand(() =>
                                                        {
                                                            Preview.PropsSet("wpf_preview", (!IsPreviewing()).ToString());
                                                            wasPreviewing = IsPreviewing();
                                                        }));
        #endregion

        #region Methods
        /// <summary>
        /// The window is created inside the dispatcher call, so it belongs to the thread the
        /// dispatcher runs on.
        /// </summary>
        public void FullScreen()
        {
            dispatcher.Invoke(() => FullScreen(new OutputWindow()));
        }

        /// <summary>
        /// The window is created on the calling thread, and WPF windows belong to the thread that
        /// creates them. The move happens after the window has been shown and maximized.
        /// </summary>
        public void FullScreen(string screenName)
        {
            FullScreen(new OutputWindow());
            fullScreenWindow.MoveToScreen(screenName);
        }
        private OutputWindow fullScreenWindow;

        /// <summary>
        /// Each call opens a new window and replaces fullScreenWindow, and a UserClosed handler is
        /// added per window. Closing an earlier window leaves the full-screen state to the newest.
        /// </summary>
        private void FullScreen(OutputWindow window)
        {
            dispatcher.Invoke(() =>
            {
                fullScreenWindow = window;
                fullScreenWindow.DataContext = this;
                fullScreenWindow.Show();
                fullScreenWindow.WindowState = WindowState.Maximized;
                fullScreenWindow.UserClosed += delegate (object s, EventArgs e)
                {
                    if (window != fullScreenWindow)
                        return;
                    IsFullScreen = false;
                    IsFullScreenChanged?.Invoke(this, IsFullScreen);
                };
                IsFullScreen = true;
                IsFullScreenChanged?.Invoke(this, IsFullScreen);
            });
        }

        /// <summary>
        /// Returns an empty string while no full-screen window has been opened.
        /// </summary>
        public string GetFullScreenDisplayName() => fullScreenWindow?.MyScreen ?? string.Empty;

        /// <summary>
        /// Needs an input to have been started first, because previewObject is null until then.
        /// </summary>
        public MPLATFORMLib.IMObject GetMObject()
        {
            return previewObject.GetMObject();
        }

        /// <summary>
        /// An input whose IsStarted is null counts as not started.
        /// </summary>
        public IPreviewInput GetStartedInput() => Inputs.FirstOrDefault(i => i?.IsStarted == true);
        /// <summary>
        /// D3DImage is a dispatcher object, so every caller reaches this through the dispatcher.
        /// Setting the back buffer requires the Lock and Unlock pair around it. Clearing the buffer
        /// first makes the image take the saved surface afresh, including after its front buffer
        /// was lost. Any failure leaves the current source unchanged.
        /// </summary>
        public void RefreshPreview()
        {
            try
            {
                previewImage.Lock();
                previewImage.SetBackBuffer(D3DResourceType.IDirect3DSurface9, IntPtr.Zero, true);
                previewImage.SetBackBuffer(D3DResourceType.IDirect3DSurface9, pSavedSurfaceIUnk, true);
                previewImage.Unlock();
                // Bindings to PreviewSource switch to the image that now holds the surface.
                previewSource = previewImage;
                RaisePropertyChanged(nameof(PreviewSource));
            }
            catch
            { }
        }

        /// <summary>
        /// This restarts the last input shown, so an input must have been started before.
        /// </summary>
        public Task StartAsync()
        {
            StartPreview(previewObject);
            return Task.CompletedTask;
        }

        public Task StopAsync()
        {
            Stop();
            return Task.CompletedTask;
        }

        public async Task<bool> TakeFramegrabAsync(string path)
        {
            // With no input shown yet the frame call throws inside the task, and the result is
            // false.
            return await TakeFramegrabAsync(path, previewObject?.GetMObject());
        }

        /// <summary>
        /// Runs on a thread-pool thread. Any failure, including a null capture object, yields false
        /// instead of an exception.
        /// </summary>
        public async Task<bool> TakeFramegrabAsync(string path, MPLATFORMLib.IMObject captureObject)
        {
            return await Task.Run(() =>
            {
                try
                {
                    // The frame is released whether or not it could be saved.
                    captureObject.ObjectFrameGet(out MPLATFORMLib.MFrame frame, string.Empty);
                    try
                    {
                        frame.FrameVideoSaveToFile(path);
                    }
                    finally
                    {
                        frame.FrameRelease();
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            });
        }

        /// <summary>
        /// A null state counts as stopped. A start always switches the preview to the sender, while
        /// a stop matters only for the input currently shown.
        /// </summary>
        private void Input_IsStartedChanged(object sender, bool? e)
        {
            var input = sender as IPreviewInput;
            if (e ?? false)
            {
                StartPreview(input);
            }
            else if (input == previewObject)
            {
                Stop();
                InputIsStartedChanged?.Invoke(this, e);
            }
        }

        /// <summary>
        /// The property holds the text written through bool.ToString.
        /// </summary>
        private bool IsPreviewing()
        {
            Preview.PropsGet("wpf_preview", out string s);
            return bool.Parse(s);
        }

        /// <summary>
        /// The assignment inside the condition mirrors the preview state into IsStarted, with null
        /// treated as false. On start, the earlier preview flag is remembered and the flag is then
        /// forced on. The image stays locked until the matching stop unlocks it through the
        /// dispatcher.
        /// </summary>
        private void Preview_IsStartedChanged(object sender, bool? e)
        {
            if (IsStarted = e ?? false)
            {
                InputIsStartedChanged?.Invoke(this, IsStarted);
                wasPreviewing = IsPreviewing();
                Preview.PropsSet("wpf_preview", IsStarted.ToString());
                dispatcher.Invoke(() => previewImage.Lock());
            }
            else
            {
                InputIsStartedChanged?.Invoke(this, IsStarted);
                dispatcher.Invoke(() => previewImage.Unlock());
            }
        }

        private void Preview_OnEventSafe(string bsChannelID, string bsEventName, string bsEventParam, object pEventObject)
        {
            // The event object is the preview's Direct3D surface, kept alive by the preview.
            if (bsEventName == "wpf_preview" && pEventObject != null)
            {
                pSavedSurfaceIUnk = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(pEventObject);
                dispatcher.Invoke(RefreshPreview);
            }
        }

        /// <summary>
        /// The saved surface is attached again only when the front buffer becomes available, not
        /// when it is lost.
        /// </summary>
        private void PreviewSource_IsFrontBufferAvailableChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
                dispatcher.Invoke(RefreshPreview);
        }

        /// <summary>
        /// previewObject is recorded before starting, so stop events that arrive during the start
        /// already compare against the new input.
        /// </summary>
        private void StartPreview(IPreviewInput input)
        {
            previewObject = input;
            Preview.StartAsync(input.GetMObject());
        }

        private void Stop()
        {
            Preview.StopAsync();
        }
        #endregion
    }
}

/*
 * Provides a white-balance panel with ten bindable command slots: up and down steps for the blue,
 * green and red channels, an update command for each channel, and a mode toggle. The control holds
 * no logic of its own; whatever ICommand objects the host sets or binds are stored and read back
 * unchanged. Each property pairs a registered DependencyProperty with a CLR wrapper that only
 * casts and forwards through GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SymeBex.FenreRia.ViewModels;
using System.Text.Json;
using System.Windows.Controls.Primitives;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Interaction logic for WhiteBalanceSettings.xaml
    /// </summary>
    public partial class WhiteBalanceSettings : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML layout; the command properties stay null until the
        /// host sets or binds them.
        /// </summary>
        public WhiteBalanceSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each colour channel has an up and a down command, bound by the host; none has a default,
        /// so unbound buttons do nothing.
        /// </summary>
        public static readonly DependencyProperty BUpCmdProperty = DependencyProperty.Register(nameof(BUpCmd), typeof(ICommand), typeof(WhiteBalanceSettings));
        public static readonly DependencyProperty BDownCmdProperty = DependencyProperty.Register(nameof(BDownCmd), typeof(ICommand), typeof(WhiteBalanceSettings));

        /// <summary>
        /// Each registration uses nameof on its wrapper, so renaming a property keeps the
        /// registered name and the wrapper in step; a mismatch would break bindings made by name.
        /// </summary>
        public static readonly DependencyProperty GUpCmdProperty = DependencyProperty.Register(nameof(GUpCmd), typeof(ICommand), typeof(WhiteBalanceSettings));
        public static readonly DependencyProperty GDownCmdProperty = DependencyProperty.Register(nameof(GDownCmd), typeof(ICommand), typeof(WhiteBalanceSettings));

        public static readonly DependencyProperty RUpCmdProperty = DependencyProperty.Register(nameof(RUpCmd), typeof(ICommand), typeof(WhiteBalanceSettings));
        public static readonly DependencyProperty RDownCmdProperty = DependencyProperty.Register(nameof(RDownCmd), typeof(ICommand), typeof(WhiteBalanceSettings));

        /// <summary>
        /// Separate per-channel commands for applying a channel value, apart from the step
        /// commands.
        /// </summary>
        public static readonly DependencyProperty UpdateBCmdProperty = DependencyProperty.Register(nameof(UpdateBCmd), typeof(ICommand), typeof(WhiteBalanceSettings));
        public static readonly DependencyProperty UpdateGCmdProperty = DependencyProperty.Register(nameof(UpdateGCmd), typeof(ICommand), typeof(WhiteBalanceSettings));
        public static readonly DependencyProperty UpdateRCmdProperty = DependencyProperty.Register(nameof(UpdateRCmd), typeof(ICommand), typeof(WhiteBalanceSettings));

        /// <summary>
        /// A single toggle rather than a pair of commands; the control does not track which mode is
        /// active, so that state belongs to whatever command is bound.
        /// </summary>
        public static readonly DependencyProperty ToggleModeCmdProperty = DependencyProperty.Register(nameof(ToggleModeCmd), typeof(ICommand), typeof(WhiteBalanceSettings));

        /// <summary>
        /// The wrappers only cast and forward; XAML bindings set the dependency property directly,
        /// so logic added to these setters would not run for bound values.
        /// </summary>
        public ICommand BUpCmd { get => (ICommand)GetValue(BUpCmdProperty); set => SetValue(BUpCmdProperty, value); }
        public ICommand BDownCmd { get => (ICommand)GetValue(BDownCmdProperty); set => SetValue(BDownCmdProperty, value); }

        public ICommand GUpCmd { get => (ICommand)GetValue(GUpCmdProperty); set => SetValue(GUpCmdProperty, value); }
        public ICommand GDownCmd { get => (ICommand)GetValue(GDownCmdProperty); set => SetValue(GDownCmdProperty, value); }

        public ICommand RUpCmd { get => (ICommand)GetValue(RUpCmdProperty); set => SetValue(RUpCmdProperty, value); }
        public ICommand RDownCmd { get => (ICommand)GetValue(RDownCmdProperty); set => SetValue(RDownCmdProperty, value); }

        public ICommand UpdateBCmd { get => (ICommand)GetValue(UpdateBCmdProperty); set => SetValue(UpdateBCmdProperty, value); }
        public ICommand UpdateGCmd { get => (ICommand)GetValue(UpdateGCmdProperty); set => SetValue(UpdateGCmdProperty, value); }
        public ICommand UpdateRCmd { get => (ICommand)GetValue(UpdateRCmdProperty); set => SetValue(UpdateRCmdProperty, value); }

        public ICommand ToggleModeCmd { get => (ICommand)GetValue(ToggleModeCmdProperty); set => SetValue(ToggleModeCmdProperty, value); }
    }
}

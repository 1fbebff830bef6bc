using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SymeBex.FenreRia.Models;

namespace DravaFen.Features.Reconnection
{
	/// <summary>
	/// Class that supports connection dropouts with a counter.
	/// </summary>
	public class DropoutCounter : ObservableObject
	{
		// Private Readonly
		private readonly FenreRiaWebRTCInput input;

		/// <summary>
		/// Each time the input disconnects counts as one dropout.
		/// </summary>
		public DropoutCounter(FenreRiaWebRTCInput input)
		{
			this.input = input;
			this.input.Disconnected += (s, e) => Dropouts++;
		}

		// Private
		private RelayCommand resetDropoutCmd;
		/// <summary>
		/// Starts at zero and only changes through the private setter, so outside code can reset it
		/// but never set an arbitrary count.
		/// </summary>
		private int dropouts;

		// Public
		public RelayCommand ResetDropoutCmd => resetDropoutCmd ??= new RelayCommand(()=>Dropouts = 0);
		/// <summary>
		/// Raises a property-change notification through Set, so bound views refresh when the count
		/// changes.
		/// </summary>
		public int Dropouts
		{
			get => dropouts;
			private set => Set(ref dropouts, value);
		}

	}

}

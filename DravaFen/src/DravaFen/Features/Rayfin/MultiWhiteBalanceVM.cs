/*
 * Fans one set of white balance controls out to many cameras. Each command here runs the matching
 * command on the WhiteBalance view-model of every RayfinService, in enumeration order. The R, G
 * and B up and down commands take no parameter. The update commands pass their integer through
 * unchanged, so every camera receives the same absolute channel value.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight;
using SymeBex.Interfaces;
using System.Runtime.CompilerServices;

namespace DravaFen.Features.Rayfin
{
	public class MultiWhiteBalanceVM
	{

		private readonly IEnumerable<RayfinService> rayfins;

		private bool isActive;

		private RelayCommand bDownCmd;

		private RelayCommand bUpCmd;

		private RelayCommand gDownCmd;

		private RelayCommand gUpCmd;

		private RelayCommand rDownCmd;

		private RelayCommand rUpCmd;

		private RelayCommand toggleWhiteBalanceCmd;

		private RelayCommand<int> updateBCmd;

		private RelayCommand<int> updateGCmd;

		private RelayCommand<int> updateRCmd;

		public RelayCommand<int> UpdateGCmd => updateGCmd;

		public RelayCommand ToggleWhiteBalanceCmd => toggleWhiteBalanceCmd;

		public RelayCommand<int> UpdateRCmd => updateRCmd;

		public RelayCommand RDownCmd => rDownCmd;

		public RelayCommand GDownCmd => gDownCmd;

		public RelayCommand<int> UpdateBCmd => updateBCmd;

		public RelayCommand BDownCmd => bDownCmd;

		public RelayCommand RUpCmd => rUpCmd;

		public RelayCommand GUpCmd => gUpCmd;

		public RelayCommand BUpCmd => bUpCmd;

		public MultiWhiteBalanceVM(IEnumerable<RayfinService> rayfins)
		{
			this.rayfins = rayfins;
			rUpCmd = new RelayCommand(() => ForAll(w => w.RUpCmd.Execute(null)));
			rDownCmd = new RelayCommand(() => ForAll(w => w.RDownCmd.Execute(null)));
			gUpCmd = new RelayCommand(() => ForAll(w => w.GUpCmd.Execute(null)));
			gDownCmd = new RelayCommand(() => ForAll(w => w.GDownCmd.Execute(null)));
			bUpCmd = new RelayCommand(() => ForAll(w => w.BUpCmd.Execute(null)));
			bDownCmd = new RelayCommand(() => ForAll(w => w.BDownCmd.Execute(null)));
			updateRCmd = new RelayCommand<int>(value => ForAll(w => w.UpdateRCmd.Execute(value)));
			updateGCmd = new RelayCommand<int>(value => ForAll(w => w.UpdateGCmd.Execute(value)));
			updateBCmd = new RelayCommand<int>(value => ForAll(w => w.UpdateBCmd.Execute(value)));
			toggleWhiteBalanceCmd = new RelayCommand(() => ForAll(w => w.ToggleWhiteBalanceCmd.Execute(null)));
		}

		/// <summary>
		/// The collection is enumerated on every call, so the current set of cameras is used each
		/// time. An empty collection makes every command do nothing.
		/// </summary>
		private void ForAll(System.Action<WhiteBalanceVM> command)
		{
			foreach (RayfinService rayfin in rayfins)
			{
				command(rayfin.WhiteBalance);
			}
		}
	}
}

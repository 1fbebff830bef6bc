namespace DravaFen.Services
{
	public partial class AccessCodeService
	{
		/// <summary>
		/// Closes the access-code dialog and starts every presentation input through its own Start command.
		/// </summary>
		private void StartInputs()
		{
			dispatcher.Invoke(() =>
			{
				isDialogOpen = false;
				RaisePropertyChanged(nameof(IsDialogOpen));
			});

			foreach (var input in inputs)
			{
				input.StartCmd?.Execute(null);
			}
		}
	}
}

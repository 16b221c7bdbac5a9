namespace Whispered.ViewModel
{
	/// <summary>
	/// ViewModelのインターフェース
	/// </summary>
	public interface IViewModel
	{
		/// <summary>
		/// Returns the view model to its initial state.
		/// </summary>
		void Reset();
	}
}

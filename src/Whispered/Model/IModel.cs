namespace Whispered.Model
{
	/// <summary>
	/// モデルのインターフェース
	/// </summary>
	public interface IModel
	{
		/// <summary>
		/// Returns the model to its initial state.
		/// </summary>
		void Reset();
	}
}

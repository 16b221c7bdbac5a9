namespace Whispered.Model
{
	/// <summary>
	/// トレーニングのモデルのインターフェース
	/// </summary>
	public interface ITrainingModel : IModel
	{
	}
}

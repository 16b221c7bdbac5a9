/*
 * Read-only training select data: the figure's setting info and model name, with Reset inherited
 * from IModel.
 */
using UnityEngine;
using Whispered.Model.Master.Setting;

namespace Whispered.Model
{
	/// <summary>
	/// トレーニング選択のモデルのインターフェース
	/// </summary>
	public interface ITrainingSelectModel : IModel
	{
		[SerializeField]
		FigureInfo Figure { get; }
		[SerializeField]
		string FigureModelName { get; }
	}
}

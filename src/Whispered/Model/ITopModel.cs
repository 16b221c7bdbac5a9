/*
 * Read-only top screen data: the figure's setting info, the figure model name and the background
 * file shown behind the figure.
 */
using UnityEngine;
using Whispered.Model.Master.Setting;

namespace Whispered.Model
{
	/// <summary>
	/// トップのモデルのインターフェース
	/// </summary>
	public interface ITopModel : IModel
	{
		[SerializeField]
		FigureInfo Figure { get; }
		[SerializeField]
		string FigureModelName { get; }
		[SerializeField]
		string FigureBackgroundFilename { get; }
	}
}

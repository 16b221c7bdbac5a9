namespace Whispered.View
{
    /// <summary>
    /// ビューのインターフェース
    /// </summary>
    public interface IView
    {
    }
}

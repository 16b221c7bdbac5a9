/*
 * Explicit values 0 to 2 pin each name to its integer.
 */
namespace States.Training
{
    /// <summary>
    /// トレーニングの検知方法
    /// 設定画面のトグル（タッチ、傾き、カウント）の順番と同じ値を持つ
    /// </summary>
    public enum TrainingDetectionMethod
    {
        JSON = 0,
        KEY_DOWN = 1,
        MOUSE_DOWN = 2,
    }
}

/*
 * A button list for training choices whose OnClick override does nothing with the key.
 */
using Pelraro.UI;
using Whispered.Model;
namespace Whispered.View.Training
{
    public class TrainingSelectButtonList : StringArgButtonList
    {
        protected override void OnClick(string key)
        {
        }
    }
}

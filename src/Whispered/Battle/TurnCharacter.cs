/*
 * Shows a sprite in an Image, either the serialized IconImage or the Image on the same object when
 * none is assigned; SetImage does nothing when neither exists.
 */
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.UI;
namespace Whispered.Battle
{
    [System.Serializable]
    [RequireComponent(typeof(Image))]
    public class TurnCharacter : MonoBehaviour
    {
        [SerializeField]
        private Image IconImage = null;
        public void Awake(){
            if(IconImage == null){
                IconImage = GetComponent<Image>();
                if(IconImage == null)return;
            }

        }
        public void SetImage(Sprite sprite){
            if(IconImage == null)return;
            IconImage.sprite = sprite;
        }
    }
}

/*
 * Holds the Image required on the same object; Start overwrites any inspector value with that
 * component.
 */
using UnityEngine;
using UniRx;
using UnityEngine.UI;

namespace Pelraro.UI
{
    [RequireComponent(typeof(Image))]
    public class CircleGage : MonoBehaviour
    {
        [SerializeField]
        private Image GageImage;
        
        void Start()
        {
            GageImage = GetComponent<Image>(); 
        }
    }
}

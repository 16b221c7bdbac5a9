using UnityEngine;
using UnityEngine.UI;

namespace Pelraro.UI
{
    [RequireComponent(typeof(Image))]
    public class ImageAutoScaler : MonoBehaviour
    {
        Image image = null;

        void Awake()
        {
            image = GetComponent<Image>();
        }

        // Update is called once per frame
        void Update()
        {
            // Without a sprite, the current size is kept.
            if (image.sprite == null) return;

            // The sprite's size in pixels, as the UI lays it out. This runs every frame.
            Vector2 size = new Vector2(image.sprite.rect.width, image.sprite.rect.height);
            RectTransform rectTransform = (RectTransform)gameObject.transform;
            rectTransform.sizeDelta = size;
        }
    }
}

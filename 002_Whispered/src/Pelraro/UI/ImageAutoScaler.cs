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

            // Bounds are in world units (pixels divided by pixels per unit), so a 200px sprite at
            // 100 per unit gives 2. This runs every frame.
            Vector2 size = new Vector2(image.sprite.bounds.size.x, image.sprite.bounds.size.y);
            RectTransform rectTransform = (RectTransform)gameObject.transform;
            rectTransform.sizeDelta = size;
        }
    }
}

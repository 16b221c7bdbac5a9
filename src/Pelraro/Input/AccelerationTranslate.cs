/*
 * Slides this object by the x and y of device acceleration each frame, after placing it at
 * InitialPosition in Awake, and lets an optional MoveLimiter pull it back inside the canvas.
 */
using TMPro;
using UnityEngine;

namespace Pelraro.Input
{
    public class AccelerationTranslate : MonoBehaviour
    {
        [SerializeField]
        protected Vector2 InitialPosition;

        [SerializeField]
        protected float Speed = 1000f;
        [SerializeField]
        protected MoveLimiter moveLimiter = null;

        [SerializeField]
        protected TextMeshProUGUI debug = null;

        protected virtual void Awake()
        {
            transform.localPosition = new Vector3(InitialPosition.x, InitialPosition.y, 0f);

            if (moveLimiter == null)
            {
                moveLimiter = GetComponent<MoveLimiter>();
            }
        }

        protected virtual void Update()
        {
            Vector3 accele = Vector3.zero;
            accele.x = UnityEngine.Input.acceleration.x;
            accele.y = UnityEngine.Input.acceleration.y;

            // The step is not scaled by frame time: with Speed 1000, a 0.1 reading moves 100 units
            // per frame along the local axes.
            transform.Translate(accele * Speed);

            if (moveLimiter != null) moveLimiter.LimitMovePosition();
        }
    }
}

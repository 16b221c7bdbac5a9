/*
 * Gives UI events a parameterless method that destroys this component's whole game object.
 */
using UnityEngine;

namespace Pelraro.UI
{
    public class DestroyEvent : MonoBehaviour
    {
        public void Destroy()
        {
            Destroy(gameObject);
        }
    }
}

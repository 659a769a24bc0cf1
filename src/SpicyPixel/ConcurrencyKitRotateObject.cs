/*
 * Spins its object around the world up axis every frame. Multiplying by deltaTime keeps the speed
 * independent of frame rate, and the negative factor sets the direction.
 */
using UnityEngine;
using SpicyPixel.Threading;
using SpicyPixel.Threading.Unity;

namespace SpicyPixel
{
    public class ConcurrencyKitRotateObject : MonoBehaviour
    {
        
        // Use this for initialization
        void Start()
        {
           
        }

        // Update is called once per frame
        void Update()
        {
            transform.RotateAround(Vector3.up, -2f * Time.deltaTime);
        }
    }
}

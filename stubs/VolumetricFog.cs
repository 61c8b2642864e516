// Stand-in for the VolumetricFog image effect component: the game only sets its Visibility.
using UnityEngine;

public class VolumetricFog : MonoBehaviour
{
    public float Visibility;
}

// Stand-in for Everyplay's recording buttons component (EveryplayRecButtons): a component the
// game only turns on and off (enabled).
using UnityEngine;

public class EveryplayRecButtons : MonoBehaviour
{
}

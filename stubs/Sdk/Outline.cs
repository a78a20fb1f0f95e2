// Stand-in for the 3-D outline component (QuickOutline's Outline): only switched on and off through enabled.
using UnityEngine;

public partial class Outline : MonoBehaviour
{
}
